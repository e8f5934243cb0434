/*
 * Drives the daily-challenge calendar dialog. A reused 42-cell grid shows either the current or
 * the previous month and marks each day's progress from DataDaily.GetIndex, and the player can
 * pick a day that is past or today. Awake builds the grid and wires the buttons. OnShow and the
 * page buttons call ShowMonthData, which redraws the cells, auto-selects the first day whose code
 * is not a played code, and refreshes the progress bar through CheckDailyLine. The play and replay
 * buttons open a three-level picker; each level button records its level in AdSdk, stores a close
 * callback that starts the selected day, and closes the dialog. After a win,
 * ShowUIDailyWinCrownAni plays a crown sequence and then redraws the month.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Derives from UIDialog and hands control back by setting closeCallback before calling OnClose.
/// </summary>
public class UIDaily : UIDialog {

	public GameObject DatePrefab;
	public Transform dateObjParent;
    public UILabel uiTitle;
    public UILabel uiDayTitle;
    public UILabel uiDayState;
    public UILabel uiMonthWinTimes;
    public UILabel uiAllWinTimes;
    public UIButton uiPageButtonNext;
    public UIButton uiPageButtonPrv;
    public UIButton uiPlayButton;
    public UIButton uiCloseButton;
    public UIButton uiLeaderButton;
    public UIButton uiReplayButton;
    public UIButton uiInfoButton;
    public UIDaily30GetCrown uiGetCrown;
    public UIToggle uiCheckToggle;
    public UIDailyInfo uiDailyInfo;

    /// <summary>
    /// Holds the highlighted grid cell, not a date; null when nothing is selected. Because cells
    /// are reused, any change of month drops it.
    /// </summary>
    protected UIDate selectedDate;
    /// <summary>
    /// Zero until the first ShowMonthData call; OnShow uses that zero to detect the first opening.
    /// </summary>
    protected int showingYear;
    protected int showingMonth;

    public List<UIDate> dateList = new List<UIDate>();

    void Awake()
    {
        // Mirrors the stored notify setting, where 1 means on; OnNotifyChange writes changes back.
        uiCheckToggle.value = Singleton<GameSetting>.Instance.notify == 1;

        EventDelegate.Set(uiPageButtonNext.onClick, OnNextBtn);
        EventDelegate.Set(uiPageButtonPrv.onClick, OnPrvBtn);
        EventDelegate.Set(uiPlayButton.onClick, OnPlayBtn);
        // Replay shares the play handler, so both open the level picker for the selected day.
        EventDelegate.Set(uiReplayButton.onClick, OnPlayBtn);
        EventDelegate.Set(uiCloseButton.onClick, OnCloseBtn);
        EventDelegate.Set(uiLeaderButton.onClick, OnLeaderBoardBtn);
        EventDelegate.Set(uiCheckToggle.onChange, OnNotifyChange);
        EventDelegate.Set(uiInfoButton.onClick, OnInfoBtn);

        // The picker's three level buttons, each starting the selected day at its own level.
        EventDelegate.Set(oneBtn.onClick, OnOneBtn);
        EventDelegate.Set(twoBtn.onClick, OnTwoBtn);
        EventDelegate.Set(threeBtn.onClick, OnThreeBtn);

        // Hides the picker panel without starting anything.
        EventDelegate.Set(daily_close.onClick, OnDailyCloseBtn);

        EventDelegate.Set(video_Plus.onClick, OnVideoPlusBtn);

        // init date object
        for (int i = 0; i < 6; i++)
        {
            // Builds a fixed 6x7 grid of 42 cells, rows 70 units apart going down and columns 80
            // apart. ShowMonthData indexes this list as i * 7 + j, so the order of insertion must
            // stay row by row.
            int dy = i * -70;

            for (int j = 0; j < 7; j++)
            {
                int dx = j * 80;

                Vector3 pos = new Vector3(dx, dy, 0);

                UIDate daily = UIDate.Create(dateObjParent, pos);

                UIEventListener.Get(daily.gameObject).onClick = OnDateClick;

                this.dateList.Add(daily);
            }
        }

        // No day is selected yet at this point, so this call fills only the help-count label.
        CheckDailyLine();
    }

    public UIButton oneBtn;
    public UIButton twoBtn;
    public UIButton threeBtn;
    public UIButton daily_close;

    public UIButton UI_Hint;
    public UIButton video_Plus;

    /// <summary>
    /// Picker panel, shown by OnPlayBtn and hidden by the level buttons and daily_close.
    /// </summary>
    public GameObject chengjiu;

    /// <summary>
    /// Reward markers for the three levels, hidden once a level is done.
    /// </summary>
    public GameObject reward1;
    public GameObject reward2;
    public GameObject reward3;

    /// <summary>
    /// Button captions that OnPlayBtn sets to PLAY or DONE.
    /// </summary>
    public UILabel daily_play1;
    public UILabel daily_play2;
    public UILabel daily_play3;

    public UILabel daily_videoNum;

    /// <summary>
    /// Its UISprite fillAmount shows how many levels of the selected day are done.
    /// </summary>
    public GameObject daily_line;

    /// <summary>
    /// Three pairs switched by CheckDailyLine so that, in each handled case, one object of each
    /// pair is active.
    /// </summary>
    public GameObject t1;
    public GameObject t2;
    public GameObject y1;
    public GameObject y2;
    public GameObject j1;
    public GameObject j2;

    public GameObject videoDlg;

    /// <summary>
    /// The GetIndex codes count finished levels: -1 for none, 0 to 2 for one, 10, 12 and 20 for
    /// two, and 120 for all three. For example, code 12 sets the fill to 0.66, switches the first
    /// two pairs to their second object and leaves j1 active.
    /// </summary>
    public void CheckDailyLine()
    {
        daily_videoNum.text = Singleton<AdSdk>.Instance.helpCount.ToString();

        // 要把年月日传过去,根据年月日的不同显示不同的进度条
        if (selectedDate != null)
        {
            // 做一些根据下一天的索引不同,显示不同的进度条,以及对应挑战的难度
            int dailyIndex = Singleton<DataDaily>.Instance.GetIndex(selectedDate.year, selectedDate.month, selectedDate.day);
            // Codes outside the listed set leave the bar and markers as they were. Each listed code
            // sets all three markers.
            switch (dailyIndex)
            {
                case -1:
                    daily_line.GetComponent<UISprite>().fillAmount = 0f;
                    t1.SetActive(true);
                    t2.SetActive(false);
                    y1.SetActive(true);
                    y2.SetActive(false);
                    j1.SetActive(true);
                    j2.SetActive(false);
                    break;
                case 0:
                case 1:
                case 2:
                    daily_line.GetComponent<UISprite>().fillAmount = 0.33f;

                    t1.SetActive(false);
                    t2.SetActive(true);
                    y1.SetActive(true);
                    y2.SetActive(false);
                    j1.SetActive(true);
                    j2.SetActive(false);
                    break;
                case 10:
                case 12:
                case 20:
                    daily_line.GetComponent<UISprite>().fillAmount = 0.66f;

                    t1.SetActive(false);
                    t2.SetActive(true);
                    y1.SetActive(false);
                    y2.SetActive(true);
                    j1.SetActive(true);
                    j2.SetActive(false);
                    break;
                case 120:
                    daily_line.GetComponent<UISprite>().fillAmount = 1f;

                    t1.SetActive(false);
                    t2.SetActive(true);
                    y1.SetActive(false);
                    y2.SetActive(true);
                    j1.SetActive(false);
                    j2.SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Hides any leftover crown animation. The first opening shows the current month; later
    /// openings show the month last displayed.
    /// </summary>
    protected override void OnShow()
    {
        uiGetCrown.Show(false);

        if (showingYear == 0 || showingMonth == 0)
        {
            // OnNextBtn also sets the page buttons; on later openings they keep the state the
            // player left them in.
            OnNextBtn();
        }
        else
        {
            ShowMonthData(showingYear, showingMonth);
        }
    }

    public override void OnEscapeKeyDown()
    {
        // An open info panel takes the escape key first, so one press closes it and the calendar
        // stays open.
        if (uiDailyInfo.IsShowing())
        {
            uiDailyInfo.OnEscapeKeyDown();
        }
        else
        {
            base.OnEscapeKeyDown();
        }
    }

    /// <summary>
    /// Shows the dialog after a daily win and plays the crown sequence for day dt; callback is
    /// stored as closeCallback.
    /// </summary>
    public void ShowUIDailyWinCrownAni(DateTime dt, bool topScore, Callback callback)
    {
        // Activated first, because Unity does not start a coroutine on an inactive GameObject.
        gameObject.SetActive(true);
        closeCallback = callback;
        StartCoroutine(DoShowUIDailyWinCrownAni(dt, topScore));
    }

    private IEnumerator DoShowUIDailyWinCrownAni(DateTime dt, bool topScore)
    {
        uiGetCrown.Show(true);
        yield return new WaitForSeconds(3f);
        uiGetCrown.Show(false);

        int dateIndex = Singleton<DataDaily>.Instance.GetIndex(dt.Year, dt.Month,  dt.Day);
        // The cell animation runs only when dt falls in the month on screen; otherwise the
        // sequence goes straight to the wait and redraw.
        if (showingYear == dt.Year && showingMonth == dt.Month)
        {
            foreach (UIDate date in dateList)
            {
                if (date.Equal(dt))
                {
                    // Two-level codes and 120 animate a crown, passing true as the second argument
                    // where ShowMonthData passes false. Codes 0 to 2 and -1 leave the cell as
                    // drawn.
                    if (dateIndex==10 || dateIndex==12)
                    {
                        date.ShowCrown(true, true);
                    }
                    else if (dateIndex ==20)
                    {
                        date.ShowCrown(true, true);
                    }
                    else if (dateIndex == 120)
                    {
                        date.ShowPlatinumCrown(true, true);
                    }
                    break;
                }
            }
        }

        yield return new WaitForSeconds(1f);

        // Redraws the shown month so every cell matches the stored progress once the animation
        // ends.
        ShowMonthData(showingYear, showingMonth);
    }

    private void OnNotifyChange()
    {
        Singleton<GameSetting>.Instance.notify = uiCheckToggle.value ? 1 : 0; // 技巧,相当于:if(uiCheckToggle.value==False)那么 0 否则 1
        // Saved immediately so the choice persists.
        Singleton<GameSetting>.Instance.Save();
    }

    private void OnLeaderBoardBtn()
    {
        GameControl.gameControl.ShowLeaderBoard();
    }

    private void OnInfoBtn()
    {
        Singleton<FireBaseStats>.Instance.SendEvent("Game", "Button", "Info");

        uiDailyInfo.Show(true, null);
    }

    private void OnDailyCloseBtn()
    {
        chengjiu.SetActive(false);
    }

    private void OnVideoPlusBtn()
    {
        videoDlg.SetActive(true);
    }

    private void OnCloseBtn()
    {
        OnClose();
    }

    private void OnClose()
    {
        base.OnClose();
    }

    /// <summary>
    /// Level one: enables the hint button, stores card mode 1, records level index 0 in AdSdk, then
    /// closes with a callback that starts the selected day.
    /// </summary>
    private void OnOneBtn()  // 开始今日挑战玩了
    {
        if(UI_Hint.enabled==false)
        {
            UI_Hint.enabled = true;
            UI_Hint.SetState(UIButtonColor.State.Normal, true);
        }
        Singleton<GameSetting>.Instance.cardMode = 1;
        Singleton<GameSetting>.Instance.Save();
        chengjiu.SetActive(false);

        Singleton<AdSdk>.Instance.daily_index = 0;

        // The lambda reads selectedDate when it runs, not now, so the selection must still be set
        // when closeCallback is invoked.
        closeCallback = () =>
        {
            GameControl.gameControl.ShowTable(true);
            DateTime time = new DateTime(selectedDate.year, selectedDate.month, selectedDate.day);
            GameControl.gameControl.StartDailyGame(time);
        };

        // 埋点
        Singleton<FireBaseStats>.Instance.SendEvent("Game", "DailyChallenge", "Play--" + selectedDate.year + "年" + selectedDate.month + "月" + selectedDate.day + "日");

        OnClose();

    }

    /// <summary>
    /// Level two: disables the hint button and records index 1. Unlike levels one and three, it
    /// leaves cardMode as stored.
    /// </summary>
    private void OnTwoBtn()
    {
        if (UI_Hint.enabled == true)
        {
            UI_Hint.enabled = false;
            UI_Hint.SetState(UIButtonColor.State.Disabled, true);
        }
        chengjiu.SetActive(false);

        Singleton<AdSdk>.Instance.daily_index = 1;

        closeCallback = () =>
        {
            GameControl.gameControl.ShowTable(true);
            DateTime time = new DateTime(selectedDate.year, selectedDate.month, selectedDate.day);
            GameControl.gameControl.StartDailyGame(time);
        };

        // 埋点
        Singleton<FireBaseStats>.Instance.SendEvent("Game", "DailyChallenge", "Play--" + selectedDate.year + "年" + selectedDate.month + "月" + selectedDate.day + "日");

        OnClose();
    }

    /// <summary>
    /// Level three: same steps as level one, with card mode 3 and index 2.
    /// </summary>
    private void OnThreeBtn()
    {
        if (UI_Hint.enabled == false)
        {
            UI_Hint.enabled = true;
            UI_Hint.SetState(UIButtonColor.State.Normal, true);
        }
        Singleton<GameSetting>.Instance.cardMode = 3;
        Singleton<GameSetting>.Instance.Save();
        chengjiu.SetActive(false);

        Singleton<AdSdk>.Instance.daily_index = 2;

        closeCallback = () =>
        {
            GameControl.gameControl.ShowTable(true);
            DateTime time = new DateTime(selectedDate.year, selectedDate.month, selectedDate.day);
            GameControl.gameControl.StartDailyGame(time);
        };

        // 埋点
        Singleton<FireBaseStats>.Instance.SendEvent("Game", "DailyChallenge", "Play--" + selectedDate.year + "年" + selectedDate.month + "月" + selectedDate.day + "日");

        OnClose();
    }

    //开始每日挑战
    private void OnPlayBtn()
    {
        // Sets up the difficulty picker. Levels already done show DONE, are disabled and hide
        // their reward. The comment on case -1 does not match the code: all three are enabled.
        // With no day selected there is nothing to play.
        if (selectedDate == null)
        {
            return;
        }
        int dailyIndex = Singleton<DataDaily>.Instance.GetIndex(selectedDate.year, selectedDate.month, selectedDate.day);

        // Each handled code sets all three buttons, so no state carries over from an earlier day.
        // A code outside the list leaves the buttons as last set, and the panel still opens.
        switch (dailyIndex)
        {
            case -1:    // -1时，只有1显示,其他隐藏
                oneBtn.enabled = true;
                oneBtn.SetState(UIButtonColor.State.Normal, true);
                daily_play1.text = "PLAY";
                reward1.SetActive(true);

                twoBtn.enabled = true;
                twoBtn.SetState(UIButtonColor.State.Normal, true);
                daily_play2.text = "PLAY";
                reward2.SetActive(true);

                threeBtn.enabled = true;
                threeBtn.SetState(UIButtonColor.State.Normal, true);
                daily_play3.text = "PLAY";
                reward3.SetActive(true);
                break;

            case 0:     // 1已经完成
                oneBtn.enabled = false;
                oneBtn.SetState(UIButtonColor.State.Disabled, true);
                daily_play1.text = "DONE";
                reward1.SetActive(false);

                twoBtn.enabled = true;
                twoBtn.SetState(UIButtonColor.State.Normal, true);
                daily_play2.text = "PLAY";
                reward2.SetActive(true);

                threeBtn.enabled = true;
                threeBtn.SetState(UIButtonColor.State.Normal, true);
                daily_play3.text = "PLAY";
                reward3.SetActive(true);
                break;
            case 1:     // 2已经完成
                oneBtn.enabled = true;
                oneBtn.SetState(UIButtonColor.State.Normal, true);
                daily_play1.text = "PLAY";
                reward1.SetActive(true);

                twoBtn.enabled = false;
                twoBtn.SetState(UIButtonColor.State.Disabled, true);
                daily_play2.text = "DONE";
                reward2.SetActive(false);

                threeBtn.enabled = true;
                threeBtn.SetState(UIButtonColor.State.Normal, true);
                daily_play3.text = "PLAY";
                reward3.SetActive(true);
                break;
            case 2:     // 3已经完成
                oneBtn.enabled = true;
                oneBtn.SetState(UIButtonColor.State.Normal, true);
                daily_play1.text = "PLAY";
                reward1.SetActive(true);

                twoBtn.enabled = true;
                twoBtn.SetState(UIButtonColor.State.Normal, true);
                daily_play2.text = "PLAY";
                reward2.SetActive(true);

                threeBtn.enabled = false;
                threeBtn.SetState(UIButtonColor.State.Disabled, true);
                daily_play3.text = "DONE";
                reward3.SetActive(false);
                break;
            case 10:    // 1 2已经完成
                oneBtn.enabled = false;
                oneBtn.SetState(UIButtonColor.State.Disabled, true);
                daily_play1.text = "DONE";
                reward1.SetActive(false);

                twoBtn.enabled = false;
                twoBtn.SetState(UIButtonColor.State.Disabled, true);
                daily_play2.text = "DONE";
                reward2.SetActive(false);

                threeBtn.enabled = true;
                threeBtn.SetState(UIButtonColor.State.Normal, true);
                daily_play3.text = "PLAY";
                reward3.SetActive(true);
                break;
            case 20:    // 1 3已经完成
                oneBtn.enabled = false;
                oneBtn.SetState(UIButtonColor.State.Disabled, true);
                daily_play1.text = "DONE";
                reward1.SetActive(false);

                twoBtn.enabled = true;
                twoBtn.SetState(UIButtonColor.State.Normal, true);
                daily_play2.text = "PLAY";
                reward2.SetActive(true);

                threeBtn.enabled = false;
                threeBtn.SetState(UIButtonColor.State.Disabled, true);
                daily_play3.text = "DONE";
                reward3.SetActive(false);
                break;
            case 12:    // 2 3已经完成
                oneBtn.enabled = true;
                oneBtn.SetState(UIButtonColor.State.Normal, true);
                daily_play1.text = "PLAY";
                reward1.SetActive(true);

                twoBtn.enabled = false;
                twoBtn.SetState(UIButtonColor.State.Disabled, true);
                daily_play2.text = "DONE";
                reward2.SetActive(false);

                threeBtn.enabled = false;
                threeBtn.SetState(UIButtonColor.State.Disabled, true);
                daily_play3.text = "DONE";
                reward3.SetActive(false);
                break;
            case 120:   // 1 2 3全都完成
                oneBtn.enabled = false;
                oneBtn.SetState(UIButtonColor.State.Disabled, true);
                daily_play1.text = "DONE";
                reward1.SetActive(false);

                twoBtn.enabled = false;
                twoBtn.SetState(UIButtonColor.State.Disabled, true);
                daily_play2.text = "DONE";
                reward2.SetActive(false);

                threeBtn.enabled = false;
                threeBtn.SetState(UIButtonColor.State.Disabled, true);
                daily_play3.text = "DONE";
                reward3.SetActive(false);
                break;
        }
        // The panel opens even when all three levels are done, with every button disabled.
        chengjiu.SetActive(true);
    }

    /// <summary>
    /// Jumps to the current month rather than stepping forward, so the calendar has two pages: this
    /// month and the one before. Each page button hides itself and shows the other.
    /// </summary>
    private void OnNextBtn()
    {
        uiPageButtonNext.gameObject.SetActive(false);
        uiPageButtonPrv.gameObject.SetActive(true);

        ShowMonthData(DateTime.Today.Year, DateTime.Today.Month);
    }

    /// <summary>
    /// Shows the month before the current one. In January, m drops to 0 and wraps to December of
    /// the previous year.
    /// </summary>
    private void OnPrvBtn()
    {
        uiPageButtonNext.gameObject.SetActive(true);
        uiPageButtonPrv.gameObject.SetActive(false);

        int y = DateTime.Today.Year;
        int m = DateTime.Today.Month;
        m--;
        if (m == 0)
        {
            m = 12;
            y--;
        }
        ShowMonthData(y, m);
    }

    /// <summary>
    /// Lays out the month on the 42-cell grid, starting at the weekday of the 1st. For example, a
    /// month starting on a Wednesday (offset 3) with 31 days fills cells 3 to 33.
    /// </summary>
    private void ShowMonthData(int year, int month)
    {
        // The cells are reused for each month, so a selection made in another month is dropped.
        if (selectedDate != null && (selectedDate.year != year || selectedDate.month != month))
        {
            selectedDate.SetSelected(false);
            selectedDate = null;
        }
        showingYear = year;
        showingMonth = month;

        // 十月份 月 October 
        DateTime mdt = new DateTime(year, month, 1);
        // The month name, formatted in the current culture, is used as the key for
        // Utils.GetLocalizationValue.
        string name = mdt.ToString("MMMM");
        uiTitle.text = Utils.GetLocalizationValue(name);

        // Today's day of the month, used only when the current month is shown.
        int days = DateTime.Today.Day;
        int count = DateTime.DaysInMonth(year, month);
        // DayOfWeek counts Sunday as 0, so offset is the number of blank cells before the 1st.
        int offset = (int)(mdt.DayOfWeek);
        int cellIndex = 0;
        // last is the first cell after the month's final day.
        int last = offset + count;
        // todayindex is today's cell. For any other month it becomes the month's last cell, so
        // every day counts as past. For example, offset 3 with today the 15th gives cell 17, and a
        // 30-day previous month gives 3 + 30 - 1 = 32.
        int todayindex = offset + days - 1;
        // Compared by month number alone.
        if (month != DateTime.Today.Month)
        {
            todayindex = offset + count - 1;
        }

        DataDaily dailyData = Singleton<DataDaily>.Instance;
        uiMonthWinTimes.text = dailyData.GetCompleteCount(year, month).ToString();
        uiAllWinTimes.text = dailyData.allTimeCrown.ToString();

        // Six rows hold any month, e.g. 31 days starting on a Saturday (offset 6) fill cells 6 to 36.
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 7; j++)
            {
                cellIndex = i * 7 + j;     //0-41

                UIDate daily = this.dateList[cellIndex];

                // Day numbers are 1-based: the cell at offset holds the 1st.
                int day = cellIndex + 1 - offset;
                if (cellIndex < offset || cellIndex >= last)
                {
                    daily.Show(false);
                }
                else
                {
                    daily.Show(true);
                    // The tip is cleared on every cell; the block after the loop sets it again on
                    // today's cell.
                    daily.ShowNewTip(false);
                    bool newday = false;
                    if (month == DateTime.Today.Month)   //本月
                    {
                        // Future days of the current month are drawn but not clickable, and
                        // continue skips their crown marks and auto-selection.
                        daily.Set(year, month, day, false, false, false, false, cellIndex <= todayindex);

                        if (cellIndex > todayindex)
                        {
                            daily.SetClickable(false);
                            continue;
                        }
                        else
                        {
                            daily.SetClickable(true);
                        }
                    }
                    else
                    {
                        // Every day of a past month is clickable.
                        daily.Set(year, month, day, false, false, false, false, true);
                        daily.SetClickable(true);
                    }

                    int dailyIndex = dailyData.GetIndex(year, month, day);   // 0 1 2  10 12 20 120
                    // One finished level gets ShowCrownTong, two get ShowCrown and all three get
                    // ShowPlatinumCrown; any other code marks the day as new.
                    if (dailyIndex==0 || dailyIndex==1 || dailyIndex==2)
                    {
                        daily.ShowCrownTong(true, false);
                    }
                    else if(dailyIndex ==10 || dailyIndex ==12 || dailyIndex ==20)
                    {
                        daily.ShowCrown(true, false);
                    }
                    else if (dailyIndex ==120)
                    {
                        daily.ShowPlatinumCrown(true, false);
                    }
                    else
                    {
                        newday = true;
                    }

                    // 刷新右边
                    CheckDailyLine();

                    if (newday)
                    {
                        // The first new (unplayed) day is auto-selected only when nothing has been
                        // selected yet, so a selection made earlier survives redraws of its month.
                        if (selectedDate == null)
                        {
                            selectedDate = daily;
                            selectedDate.SetSelected(true);
                            SetSelectedData(selectedDate.year, selectedDate.month, selectedDate.day);
                        }
                    }
                }
            }
        }

        if (month == DateTime.Today.Month)
        {
            // The new-tip marker shows only on today, and only until today is solved. The bound
            // check guards the 42-cell grid.
            if (!dailyData.Solved(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day) && todayindex < dateList.Count)
            {
                dateList[todayindex].ShowNewTip(true);
            }
        }
    }

    /// <summary>
    /// Future days are not clickable and are ignored. Otherwise the highlight moves from the
    /// previous cell to this one and the side panel is updated.
    /// </summary>
    private void OnDateClick(GameObject go)     // 点击时,将itemDate对象传出来了,就能调用点击的那个对象了
    {
        UIDate date = go.GetComponent<UIDate>();
        if (date.clickable)
        {
            if (selectedDate != null)
            {
                selectedDate.SetSelected(false);
            }
            selectedDate = date;
            selectedDate.SetSelected(true);

            SetSelectedData(date.year, date.month, date.day);
        }
    }

    /// <summary>
    /// Refreshes the progress bar and sets the day title to the localized month name followed by
    /// the day, e.g. "&lt;month&gt; 15".
    /// </summary>
    private void SetSelectedData(int year, int month, int day)
    {
        int dailyIndex = Singleton<DataDaily>.Instance.GetIndex(year, month, day);
        CheckDailyLine();

        DateTime mdt = new DateTime(year, month, day);
        uiDayTitle.text = Utils.GetLocalizationValue(mdt.ToString("MMMM")) + " " + day;
    }

}
