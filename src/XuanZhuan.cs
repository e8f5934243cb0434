using UnityEngine;

using UnityEngine.SceneManagement;   //支持场景操作类  

public class XuanZhuan : MonoBehaviour {

    void Awake()
    {
        // Logged in Awake, before the main scene starts loading.
        Singleton<FireBaseStats>.Instance.SendEvent("场景", "进入Loading界面", string.Empty);
    }

	// Use this for initialization
	void Start () {
        // Loads asynchronously so Update keeps spinning while it loads.
        SceneManager.LoadSceneAsync("main");  
    }
	
	// Update is called once per frame
	void Update () {
        // Spins 150 degrees per second clockwise about local z, whatever the frame rate.
        gameObject.transform.Rotate(0, 0, -150 * Time.deltaTime, Space.Self);
    }
}
