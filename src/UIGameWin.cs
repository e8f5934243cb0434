/*
 * Shows the win screen and records the finished game. SetData reads the final score, time and
 * moves from Stats and checks them against stored records. It then saves today's score, the
 * daily-challenge slot and total statistics, and picks a crown animation to run on confirm. Show
 * plays the victory animation. While new-record animations start, playingAni makes the buttons
 * ignore clicks for one second. Awake sets the buttons from GameControl.gameType: normal games get
 * OK and New Game, other types a single daily OK.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIGameWin : MonoBehaviour
{
    public UILabel uiScore;
    public UILabel uiTime;
    public UILabel uiMoves;
    public UILabel uiTodayBest;
    public UILabel uiRecord;

    public UIButton uiNewGameBtn;

    public UIButton uiConformBtn;

    public UIButton uiConformBtn_daily;

    public GameObject uiGetCrownAniGo;

    public List<GameObject> uiCrownList;

    public Animation ani;
    public Animation cronAni;
    public Animation bestMoveAni;
    public Animation bestScoreAni;
    public Animation bestTimeAni;

    /// <summary>
    /// True for one second after SetData when any record is new; every button handler returns early
    /// while it is set.
    /// </summary>
    private bool playingAni;

    /// <summary>
    /// Set by SetData when a crown animation should follow; OnConfirmBtn runs confirmCallback only
    /// then.
    /// </summary>
    private bool playGetCrownAni;

    private Callback confirmCallback;

    public GameObject BtnOk;
    public GameObject Btnnew;
    public GameObject BtnOk_daily;

    void Awake()
    {
        uiGetCrownAniGo.SetActive(false);
        

        // The button layout is fixed when Awake runs, so a later change of gameType does not
        // update it.
        GameControl.GameType gameType = GameControl.gameControl.gameType;
        if(gameType == GameControl.GameType.normal)
        {
            BtnOk.SetActive(true);
            Btnnew.SetActive(true);
            BtnOk_daily.SetActive(false);
        }
        else
        {
            BtnOk.SetActive(false);
            Btnnew.SetActive(false);
            BtnOk_daily.SetActive(true);
        }

        uiScore.text = "0";
        uiTime.text = "00:00";
        uiMoves.text = "0";

        EventDelegate.Set(uiNewGameBtn.onClick, OnNewGameBtn);
        EventDelegate.Set(uiConformBtn.onClick, OnConfirmBtn);
        // Both confirm buttons share one handler, so the daily and normal layouts close the same
        // way.
        EventDelegate.Set(uiConformBtn_daily.onClick, OnConfirmBtn);

        playingAni = false;
    }

    void OnNewGameBtn()
    {
        if(playingAni)
        {
            return;
        }

        Show(false);

        GameControl.gameControl.ShowTable(true);

        GameControl.GameType gameType = GameControl.gameControl.gameType;

        if(gameType == GameControl.GameType.normal)
        {
            Singleton<FireBaseStats>.Instance.SendEvent("WinNewGame", "winNormal", "");
        }else{
            Singleton<FireBaseStats>.Instance.SendEvent("WinNewGame", "winDaily", "");
        }

        GameControl.gameControl.StartNewGame(true, 1);
    }

    void OnStatsBtn()
    {
        if(playingAni)
        {
            return;
        }

        GameControl.gameControl.ShowStatistics();
    }

    void OnRateBtn()
    {
        if(playingAni)
        {
            return;
        }
    }

    void OnConfirmBtn()
    {
        if(playingAni)
        {
            return;
        }

        // The callback is cleared after its first run, so a second confirm does not replay the
        // crown animation.
        if(playGetCrownAni)
        {
            if (confirmCallback != null)
            {
                confirmCallback();
                confirmCallback = null;
            }
        }
        Show(false);
    }

    IEnumerator PlayGetBestRecords(bool move, bool score, bool time)
    {
        // Starts 1.3 s after SetData, after WaitForAni's one-second click lock has already lifted;
        // one sound plays however many records were broken.
        yield return new WaitForSeconds(1.3f);

        if(move)
        {
            bestMoveAni.Rewind();
            bestMoveAni.Play();
        }

        if(score)
        {
            bestScoreAni.Rewind();
            bestScoreAni.Play();
        }

        if(time)
        {
            bestTimeAni.Rewind();
            bestTimeAni.Play();
        }

        if(move || score || time)
        {
            Singleton<SoundManager>.Instance.PlaySound("new_record");
        }
    }

    public void SetData()
    {
        // Clears the pending unfinished-game notification, since this game is now complete.
        LocalNotificationManager.ClearNotification(LocalNotificationManager.UnfinishNotice);

        GameControl.gameControl.SetEmptyHistory();
        GameControl.GameType gameType = GameControl.gameControl.gameType;
        System.DateTime dt = GameControl.gameControl.gameDateTime;

        Stats stats = Singleton<Stats>.Instance;
        stats.Pause();
        stats.SetWin();

        int score = stats.score;
        int time = stats.timeElapse;
        int moves = stats.moves;
        int mode = Singleton<GameSetting>.Instance.cardMode;

        // Checked before SetGameStats below stores this game, so the checks compare against the
        // previous records.
        bool newBestMoves = Singleton<TotalStats>.Instance.IsNewBestMoves(mode, moves);
        bool newBestScore = Singleton<TotalStats>.Instance.IsNewBestScore(mode, score);
        bool newBestTime = Singleton<TotalStats>.Instance.IsNewBestTime(mode, time);
        bool solvedB = Singleton<DataDaily>.Instance.Solved(dt.Year, dt.Month, dt.Day);

        uiScore.text = score.ToString();
        uiTime.text = Singleton<Stats>.Instance.time;
        uiMoves.text = moves.ToString();

        // Both counters start at -1 and add one per day with a positive score, giving the index of
        // the last crowned day: three such days give 2.
        int oldCrownStatus = -1;
        int currentStatus = -1;

        // Counted before SetTodayScore, so it reflects the crowns held before this win.
        List<ScoreData> scoreData = Singleton<ScoreStats>.Instance.Get7DaysTopScore();
        foreach(ScoreData data in scoreData)
        {
            if(data.score > 0)
            {
                oldCrownStatus += 1;
            }
        }

        //更新今日排名
        Singleton<ScoreStats>.Instance.SetTodayScore(score, moves, time);

        //更新daily挑战进度
         if (gameType == GameControl.GameType.daily)
        {
            // The value stored for today, which the switch combines with the slot just won. A
            // stored -1 takes the slot's own digit; 120 and other unlisted values stay as stored.
            int aDay = Singleton<DataDaily>.Instance.GetIndex(dt.Year, dt.Month, dt.Day);
            // daily_index selects which of three daily slots was won; the stored value folds it
            // into the digits already won that day, with one case per earlier combination. For
            // example, a stored 1 plus a win in slot 0 saves 10; a slot won again keeps the value.
            switch (Singleton<AdSdk>.Instance.daily_index)
            {
			

                case 0:
                   if(aDay == 1)
					{
						Singleton<DataDaily>.Instance.SetTodayIndex(dt.Year, dt.Month, dt.Day, 10);
					}
					else if (aDay == 2)
					{
						Singleton<DataDaily>.Instance.SetTodayIndex(dt.Year, dt.Month, dt.Day, 20);
					}
					else if (aDay == 12)
					{
						Singleton<DataDaily>.Instance.SetTodayIndex(dt.Year, dt.Month, dt.Day, 120);
					}
					else if (aDay == -1)
					{
						Singleton<DataDaily>.Instance.SetTodayIndex(dt.Year, dt.Month, dt.Day, 0);
					}
                    break;
                case 1:
                    if (aDay == 0)
					{
						Singleton<DataDaily>.Instance.SetTodayIndex(dt.Year, dt.Month, dt.Day, 10);
					}
					else if (aDay == 2)
					{
						Singleton<DataDaily>.Instance.SetTodayIndex(dt.Year, dt.Month, dt.Day, 12);
					}
					else if (aDay == 20)
					{
						Singleton<DataDaily>.Instance.SetTodayIndex(dt.Year, dt.Month, dt.Day, 120);
					}
					else if (aDay == -1)
					{
						Singleton<DataDaily>.Instance.SetTodayIndex(dt.Year, dt.Month, dt.Day, 1);
					}
                    break;
                case 2:
                    if (aDay == 0)
					{
						Singleton<DataDaily>.Instance.SetTodayIndex(dt.Year, dt.Month, dt.Day, 20);
					}
					else if (aDay == 1)
					{
						Singleton<DataDaily>.Instance.SetTodayIndex(dt.Year, dt.Month, dt.Day, 12);
					}
					else if (aDay == 10)
					{
						Singleton<DataDaily>.Instance.SetTodayIndex(dt.Year, dt.Month, dt.Day, 120);
					}
					else if (aDay == -1)
					{
						Singleton<DataDaily>.Instance.SetTodayIndex(dt.Year, dt.Month, dt.Day, 2);
					}
                    break;
            }
            
        }

        //保存统计数据
        Singleton<TotalStats>.Instance.SetGameStats(Singleton<GameSetting>.Instance.cardMode, true, score, moves, time);

        //更新排行榜
        List<ScoreData> todayScoreData = Singleton<ScoreStats>.Instance.GetTodayTopScore();
        TotalStats.Stats totalStatsData= Singleton<TotalStats>.Instance.GetTotalStats();

        // Index 0 is read without a count check, so GetTodayTopScore must return at least one
        // entry after SetTodayScore.
        uiTodayBest.text = todayScoreData[0].score.ToString();
        uiRecord.text = totalStatsData.bestScore.ToString();

        // Recounted after SetTodayScore; if today's win added a crown, currentStatus ends above
        // oldCrownStatus.
        List<ScoreData> newScoreData = Singleton<ScoreStats>.Instance.Get7DaysTopScore();
        foreach(ScoreData data in newScoreData)
        {
            if(data.score > 0)
            {
                currentStatus += 1;
            }
        }

        // Reset before choosing: a daily game always takes the daily crown path, and the 7-day
        // check below runs only when that path did not set playGetCrownAni.
        playGetCrownAni = false;
        confirmCallback = null;

        //每日挑战
        if (GameControl.gameControl.gameType == GameControl.GameType.daily)
        {
            playGetCrownAni = true;
            confirmCallback = delegate ()
            {
                GameControl.gameControl.ShowUIDaily30WinCrownAni(dt, true);
            };
        }

        //7日挑战
        if (!playGetCrownAni)
        {
            // Example: old 2 and current 3 pass 3, which UIDaily3 uses to animate its fourth day
            // marker.
            if (currentStatus > oldCrownStatus)
            {

                playGetCrownAni = true;
                confirmCallback = delegate ()
                {
                    GameControl.gameControl.ShowUIDailyWinCrownAni(currentStatus);
                };
            }
        }

        StartCoroutine(PlayGetBestRecords(newBestMoves, newBestScore, newBestTime));

        // The click lock applies only when a record animation is coming; WaitForAni clears it
        // after one second either way.
        if(newBestMoves || newBestScore || newBestTime)
        {
            playingAni = true;
        }

        StartCoroutine(WaitForAni());

        GameControl.gameControl.ShowCards(false);
        GameControl.gameControl.ShowFlashing(true);
        GameControl.gameControl.ShowDailyBottomTip();
    }

    IEnumerator WaitForAni()
    {
        yield return new WaitForSeconds(1);

        playingAni = false;
    }

    //刷新获取皇冠动画
    IEnumerator PlayCrownAni(int index)
    {
        yield return new WaitForSeconds(2);
        GameControl.gameControl.ShowDailyBtnTip(true, 0);
        GameControl.gameControl.ShowUIDailyWinCrownAni(index);
    }

    public void Show(bool show)
    {
        // Activation happens before the animation plays; hiding just deactivates, which also stops
        // any coroutines still running on this object.
        gameObject.SetActive(show);

        if(show)
        {
            Singleton<SoundManager>.Instance.PlaySound("victory-wav");
            ani.Rewind();
            ani.Play();
        }
    }

    public bool IsShowing()
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Escape acts as the confirm button, including the click lock and any pending crown callback.
    /// </summary>
    public void OnEscapeKeyDown()
    {
        OnConfirmBtn();
    }
}
