/*
 * Highlight frame for a hint. Show toggles it and turns the shining tween off, so
 * PlayShiningAni(true) must come after Show to start the shine. Update hides the frame once the
 * shine has run for 8 or more units of Utils.GetUnixTime.
 */
using UnityEngine;

public class UIHint : MonoBehaviour
{
    public bool show
    {
        get;
        private set;
    }

    public TweenAlpha uiTweenAlpha;
    public UISprite uiHintSprite;

    public bool playAni;
    private int shiningTime;

    void Awake()
    {
        playAni = false;
        show = false;
    }

    void Update()
    {
        if (show && playAni && (Utils.GetUnixTime() - shiningTime) >= 8)
        {
            Show(false);
        }
    }

    public void SetSize(int width, int height)
    {
        // Adds 20 to each dimension: a 100 x 40 target gives a 120 x 60 frame.
        uiHintSprite.width = width + 20;
        uiHintSprite.height = height + 20;
    }

    public void SetPosition(Vector3 pos)
    {
        transform.localPosition = pos;
    }

    public void Show(bool s)
    {
        gameObject.SetActive(s);
        show = s;

        PlayShiningAni(false);
    }

    public void PlayShiningAni(bool playAni)
    {
        this.playAni = playAni;
        uiTweenAlpha.enabled = playAni;

        if (playAni)
        {
            shiningTime = Utils.GetUnixTime();
        }
        else
        {
            shiningTime = 0;
        }
    }

    public bool IsShowing()
    {
        return gameObject.activeSelf;
    }
}
