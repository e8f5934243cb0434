/*
 * Drives the bottom toolbar. Awake wires each button's click to a handler, and most handlers pass
 * the request to GameControl.gameControl and log a button event through FireBaseStats. ShowMenu
 * moves the menu in or out by playing its tweens forward or in reverse, and uses menuShowing to
 * choose the direction. The video button spends AdSdk's helpCount on a rescue move, or opens
 * video_panel when none remain, and its label mirrors that count.
 */
using UnityEngine;

public class UIBottom : MonoBehaviour
{
    public UIButton uiOptionBtn;                        //设置
    public UIButton uiRankBtn;                          //每日排行
    public UIButton uiGameBtn;                          //游戏
    public UIButton uiHintBtn;                          //提示
    public UIButton uiUndoBtn;                          //撤销

    public GameObject uiUpDownBtn;                      //UpDownBtn
    public TweenRotation uiUpDownAni;                   //旋转按钮动画

    public GameObject uiBackGroundGo;                   //背景

    public TweenPosition uiTween;
    public TweenPosition uiTweenUpdownBtn;              //扣动按钮动画
    public TweenPosition uiCurAdsAni;
    /// <summary>
    /// true means the menu is in its starting position. Awake sets it true, so the first ShowMenu
    /// call plays the tweens forward.
    /// </summary>
    public bool menuShowing;

    public GameObject uiOptionTipGo;                    //设置提示
    public GameObject uiDailyTipGo;
    public TweenAlpha uiTweenFlashing;

    public GameObject Ads_Panel;

    public GameObject Ads_Panel1;
    public GameObject Ads_Panel2;
    public UIButton AdsBtn;                   
    public UIButton video_bang;                       
    public GameObject AdsObj;
    public UILabel video_lable;
    public GameObject video_panel;

    private int UndoNum;
    private int HintNum;

    private void Awake()
    {
        menuShowing = true;

        //是否互推
        EventDelegate.Set(AdsBtn.onClick, OnAdsBtnClick);

        // EventDelegate.Set replaces whatever handlers the button's list already holds, so each
        // button is left with just this one.
        EventDelegate.Set(uiOptionBtn.onClick, OnOptionBtnClick);           //设置
        EventDelegate.Set(uiRankBtn.onClick, OnRankBtnClick);               //查看天排行
        EventDelegate.Set(uiGameBtn.onClick, OnGameBtnClick);               //显示游戏信介绍
        EventDelegate.Set(uiHintBtn.onClick, OnHintBtnClick);               //查看提示
        EventDelegate.Set(uiUndoBtn.onClick, OnUndoBtnClick);               //撤消步骤
        EventDelegate.Set(video_bang.onClick, OnVideoBtnClick);             //视频
        // The toggle button and the background both call ShowMenu, so tapping either one flips the
        // menu.
        UIEventListener.Get(uiUpDownBtn).onClick = ShowMenu;                //up down confirm
        UIEventListener.Get(uiBackGroundGo).onClick = ShowMenu;             //up down confirm background

        // The count label is filled after a 1f delay through Utils.DelayToInvokeDo rather than at
        // once.
        StartCoroutine(Utils.DelayToInvokeDo((obj) =>
        {
            video_lable.text = Singleton<AdSdk>.Instance.helpCount.ToString();
        }, null, 1f));
    }

    /// <summary>
    /// 菜单下拉动画
    /// </summary>
    /// <param name="go"></param>
    public void ShowMenu(GameObject go)
    {
        // In portrait orientations the ad element (uiCurAdsAni) moves with the menu. Landscape
        // plays only the rotation, menu and toggle-button tweens.
        if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            if (menuShowing)
            {
                uiUpDownAni.PlayForward();  
                uiCurAdsAni.PlayForward();
                uiTween.PlayForward();
                uiTweenUpdownBtn.PlayForward();

                menuShowing = false;
            }
            else
            {
                uiUpDownAni.PlayReverse();  
                uiCurAdsAni.PlayReverse();
                uiTween.PlayReverse();
                uiTweenUpdownBtn.PlayReverse();
                menuShowing = true;
            }
        }
        else
        {
            if (menuShowing)
            {
                uiUpDownAni.PlayForward();
                uiTween.PlayForward();
                uiTweenUpdownBtn.PlayForward();

                menuShowing = false;
            }
            else
            {
                uiUpDownAni.PlayReverse();
                uiTween.PlayReverse();
                uiTweenUpdownBtn.PlayReverse();
                menuShowing = true;
            }
        }
    }

    public void ShowOptionTips(bool show)
    {
        uiOptionTipGo.SetActive(show);
    }

    public void ShowDailyTips(bool show)
    {
        uiDailyTipGo.SetActive(show);
    }

    public void ShowFlashing(bool show)
    {
        // Hiding only deactivates the object, without reversing the tween. Showing reactivates it
        // and plays the tween forward again.
        if(show)
        {
            uiTweenFlashing.gameObject.SetActive(true);
            uiTweenFlashing.PlayForward();
        }
        else
        {
            uiTweenFlashing.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 显示游戏选项
    /// </summary>
    private void OnOptionBtnClick()
    {
        // Clears the options tip before the options panel is opened.
        ShowOptionTips(false);
        GameControl.gameControl.ShowUIOption();
        Singleton<FireBaseStats>.Instance.SendEvent("Game", "Button", "ShowOptions");

    }

    /// <summary>
    /// 查看天的排行
    /// </summary>
    private void OnRankBtnClick()
    {
        GameControl.gameControl.ShowUIDaily();
    }

    /// <summary>
    /// 显示游戏提示
    /// </summary>
    private void OnGameBtnClick()
    {
        GameControl.gameControl.ShowGameTipBox();
        Singleton<FireBaseStats>.Instance.SendEvent("Game", "Button", "play");

    }

    /// <summary>
    /// 显示提示
    /// </summary>
    private void OnHintBtnClick()
    {
        GameControl.gameControl.ShowHint();
        Singleton<FireBaseStats>.Instance.SendEvent("Game", "Button", "ShowHint");

    }

    public void OnVideoBtnClick()
    {
        // If helpCount is above 0, GameControl performs a rescue move; with none left, the video
        // panel opens instead. In both cases the label is refreshed afterwards, so it shows the
        // count as it stands after the call.
        if (Singleton<AdSdk>.Instance.helpCount > 0)
        {
            GameControl.gameControl.RescueMove();
        }
        else
        {
            video_panel.SetActive(true);
        }
        video_lable.text = Singleton<AdSdk>.Instance.helpCount.ToString();
    }

    

    /// <summary>
    /// 撤消处理
    /// </summary>
    private void OnUndoBtnClick()
    {
        GameControl.gameControl.UndoMove();
        Singleton<FireBaseStats>.Instance.SendEvent("Game", "Button", "ShowUndo");

    }

    /// <summary>
    /// google plus 
    /// </summary>
    private void OnGooglePlusBtn()
    {
        GameControl.gameControl.SignInGooglePlus();
    }

    private void OnAdsBtnClick()
    {
        // Opens the ads panel on its first page by showing page one and hiding page two. ads_type
        // is set to 1 on GameControl before the event is sent.
        Ads_Panel.SetActive(true);
        if(!Ads_Panel1.activeSelf)  {Ads_Panel1.SetActive(true);} 
        if(Ads_Panel2.activeSelf)  {Ads_Panel2.SetActive(false);}
        GameControl.gameControl.ads_type=1;
        Singleton<FireBaseStats>.Instance.SendEvent("互推", "接龙", "game");
    }
}
