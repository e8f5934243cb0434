/*
 * Slide-in game menu whose buttons start, restart or leave the current game, or open the stats,
 * leaderboard and 7-day screens. Show(true) activates it, sets the restart button's state from the
 * game state and plays the open animation. Each exit goes through the Close coroutine, which plays
 * the close animation and deactivates the object after 0.5 s.
 */
using UnityEngine;
using System.Collections;

public class UIGameTipBox : MonoBehaviour
{
    public UIButton uiNewGameBtn;
    public UIButton uiRestartBtn;
    public UIButton uiStatsBtn;
    public UIButton uiScoreBtn;
    public UIButton uiCancelBtn;
    public UIButton uiDaily7Btn;
    public GameObject uiBackground;

    public Animation animation;

    public UIButton UI_Hint;

    void Awake()
    {
        // Set replaces any delegates already on each onClick instead of adding to them.
        EventDelegate.Set(uiNewGameBtn.onClick, OnNewGameBtnClick);
        EventDelegate.Set(uiStatsBtn.onClick, OnStatsBtnClick);
        EventDelegate.Set(uiScoreBtn.onClick, OnScoreBtnClick);
        EventDelegate.Set(uiRestartBtn.onClick, OnRestartBtnClick);
        EventDelegate.Set(uiCancelBtn.onClick, OnCancelBtnClick);
        EventDelegate.Set(uiDaily7Btn.onClick, OnDaily7BtnClick);
        UIEventListener.Get(uiBackground).onClick = OnBackgroundClick;
    }

    void OnDaily7BtnClick()
    {
        GameControl.gameControl.ShowUIDaily7();
        Singleton<FireBaseStats>.Instance.SendEvent("GameBtn", "7day", "");
        StartCoroutine(Close(false));
    }

    void OnCancelBtnClick()
    {
        StartCoroutine(Close(true));
    }

    void OnNewGameBtnClick()
    {
      // Re-enables the hint button if it was disabled and restores its normal look before the new
      // game starts.
      if(UI_Hint.enabled == false) 
      {
        UI_Hint.enabled = true;
        UI_Hint.SetState(UIButtonColor.State.Normal, true);
      }
      // 显示插屏广告

          StartCoroutine(Utils.DelayToInvokeDo((par) => Singleton<AdSdk>.Instance.showFullAds("AdsNum", "TipBox_new"), null, 0.5f));
          

        Singleton<FireBaseStats>.Instance.SendEvent("GameBtn", "new", "");

        // -1 matches no case of the daily switch in UIGameWin.SetData, so winning this game
        // records no daily slot unless the index is set again.
        Singleton<AdSdk>.Instance.daily_index = -1;
        GameControl.gameControl.StartNewGame();
        StartCoroutine(Close(true));
    }

    void OnScoreBtnClick()
    {
        GameControl.gameControl.ShowLeaderBoard();
        StartCoroutine(Close(false));
    }

    void OnStatsBtnClick()
    {
        GameControl.gameControl.ShowStatistics();
        Singleton<FireBaseStats>.Instance.SendEvent("GameBtn", "Statics", "");
        StartCoroutine(Close(false));
    }

    void OnRestartBtnClick()
    {
        // Does nothing after a win, matching the disabled state Show gives the button when isWin
        // is set.
        if(GameControl.gameControl.isWin)
        {
            return;
        }

        Singleton<FireBaseStats>.Instance.SendEvent("GameBtn", "restart", "");
        GameControl.gameControl.ShowGameWin(false);
        GameControl.gameControl.RestartGame();
        StartCoroutine(Close(true));
    }

    void OnBackgroundClick(GameObject go)
    {
        Show(false);
    }

    public void Show(bool show)
    {
        if(show)
        {
            gameObject.SetActive(show);

            // Restart is unavailable after a win or while gameInit is set; SetState makes the
            // button's look match its enabled flag.
            if(GameControl.gameControl.isWin || GameControl.gameControl.gameInit)
            {
                uiRestartBtn.enabled = false;
                uiRestartBtn.SetState(UIButtonColor.State.Disabled, true);
            }else{
                uiRestartBtn.enabled = true;
                uiRestartBtn.SetState(UIButtonColor.State.Normal, true);
            }

            animation.Play("AM_UI_TipBox_OP");
            Singleton<SoundManager>.Instance.PlaySound("main_menu_slide_in-wav");
            
        }else
        {
            StartCoroutine(Close(true));
        }
    }

    public bool IsShowing()
    {
        return gameObject.activeSelf;
    }

    IEnumerator Close(bool hideBanner)
    {
        animation.Play("AM_UI_TipBox_Close");
        Singleton<SoundManager>.Instance.PlaySound("main_menu_slide_out-wav");

        // Waits for the close animation before deactivating; deactivating the object earlier would
        // also stop this coroutine.
        yield return new WaitForSeconds(0.5f);

        gameObject.SetActive(false);
    }
}
