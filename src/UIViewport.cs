using UnityEngine;

/// <summary>
/// Attaching this script to an object will adjust the camera's viewport rect so that it stays within the specified region.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;

    Camera mCam;
	// Use this for initialization
	void Start () {

        mCam = GetComponent<Camera>();

        if(sourceCamera == null)
        {
            sourceCamera = Camera.main;
        }
	}
	
	// Update is called once per frame
	void LateUpdate () {

        if(topLeft != null && bottomRight != null)
        {
            // Only topLeft's active state decides whether this camera renders.
            if(topLeft.gameObject.activeInHierarchy)
            {
                Vector3 topLeftPos = sourceCamera.WorldToScreenPoint(topLeft.position);
                Vector3 bottomRightPos = sourceCamera.WorldToScreenPoint(bottomRight.position);

                // Converts the two markers' screen points into a normalised viewport rect. For
                // example, on a 1000x1000 screen, topLeft at (100, 900) and bottomRight at (500,
                // 300) give x 0.1, y 0.3, width 0.4 and height 0.6.
                Rect cameraRect = new Rect(topLeftPos.x / Screen.width, bottomRightPos.y/Screen.height, (bottomRightPos.x - topLeftPos.x)/Screen.width, (topLeftPos.y - bottomRightPos.y)/Screen.height);

                // Orthographic size scales with the rect's height, so fullSize 1 and height 0.6
                // give 0.6.
                float newHeight = fullSize * cameraRect.height;

                // Assigns only when the value changed.
                if(cameraRect != mCam.rect)
                {
                    mCam.rect = cameraRect;
                }

                if(mCam.orthographicSize != newHeight)
                {
                    mCam.orthographicSize = newHeight;
                }

                mCam.enabled = true;
            }
            else
            {
                mCam.enabled = false;
            }
        }
	}
}
