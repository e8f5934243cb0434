/*
 * Wires the panel's buttons in Awake. Three pairs of buttons share handlers, and each handler logs
 * an analytics event and then calls a named method on the current Android activity through the
 * UnityPlayer Java bridge. Yes asks GameControl to exit the game, while No and Close only
 * deactivate this object. In each event the second field depends on
 * GameControl.gameControl.ads_type: a value of 1 gives Game, and any other value gives Exit.
 */
using UnityEngine;

public class CurAds : MonoBehaviour
{
    public GameObject curPanel;
    public GameObject ExitPanel;
    public UIButton freeCellBtn;
    public UIButton spiderBtn;
    public UIButton collictionBtn;
    public UIButton freeCellBtn1;
    public UIButton spiderBtn1;
    public UIButton collictionBtn1;
    public UIButton yesBtn;
    public UIButton NoBtn;
    public UIButton CloseBtn;

    private void Awake()
    {
        EventDelegate.Set(this.freeCellBtn.onClick, this.OnFreeCellBtnClick);
        // The second button of each pair is bound to the same handler as the first, so both
        // buttons behave identically.
        EventDelegate.Set(this.freeCellBtn1.onClick, this.OnFreeCellBtnClick);
        EventDelegate.Set(this.spiderBtn.onClick, this.OnSpiderBtnClick);
        EventDelegate.Set(this.spiderBtn1.onClick, this.OnSpiderBtnClick);
        EventDelegate.Set(this.collictionBtn.onClick, this.OnCollectionBtnClick);
        EventDelegate.Set(this.collictionBtn1.onClick, this.OnCollectionBtnClick);
        EventDelegate.Set(this.yesBtn.onClick, this.OnYesBtnClick);
        EventDelegate.Set(this.NoBtn.onClick, this.OnNoBtnClick);
        EventDelegate.Set(this.CloseBtn.onClick, this.OnCloseBtnClick);
    }

    // Use this for initialization
    void Start()
    {

    }

    public void OnFreeCellBtnClick()
    {
        // The third event field identifies which button was pressed; the same branch pattern
        // repeats in the other two handlers.
        if (GameControl.gameControl.ads_type == 1)
        {
            Singleton<FireBaseStats>.Instance.SendEvent("互推", "Game", "接龙-空档");
        }
        else
        {
            Singleton<FireBaseStats>.Instance.SendEvent("互推", "Exit", "接龙-空档");
        }

        // Gets the current activity from the UnityPlayer Java class and invokes its goToFreeCell
        // method with no arguments.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("goToFreeCell");
    }
    public void OnSpiderBtnClick()
    {
        if (GameControl.gameControl.ads_type == 1)
        {
            Singleton<FireBaseStats>.Instance.SendEvent("互推", "Game", "接龙-蜘蛛");
        }
        else
        {
            Singleton<FireBaseStats>.Instance.SendEvent("互推", "Exit", "接龙-蜘蛛");
        }
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("goToSpider");
    }

    public void OnCollectionBtnClick()
    {
        if (GameControl.gameControl.ads_type == 1)
        {
            Singleton<FireBaseStats>.Instance.SendEvent("互推", "Game", "接龙-合集");
        }
        else
        {
            Singleton<FireBaseStats>.Instance.SendEvent("互推", "Exit", "接龙-合集");
        }

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("goToKing");
    }


    public void OnYesBtnClick()
    {
            // Exiting goes through the static GameControl instance; this panel is not hidden
            // first.
            GameControl.gameControl.onGameExit();
    }

    public void OnNoBtnClick()
    {
        this.gameObject.SetActive(false);
    }
    public void OnCloseBtnClick()
    {
        this.gameObject.SetActive(false);
    }
}
