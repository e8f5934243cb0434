// The screens, bottom bar, Escape, notices and other scenes, then faults they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class ScreenTests
{
    /// <summary>
    /// T and Y are today and yesterday in the game's own "yyyy-M-d" form, so they can be matched
    /// against displayed and saved dates.
    /// </summary>
    static readonly DateTime Today = DateTime.Today;
    static readonly string T = DateTime.Now.ToString("yyyy-M-d"), Y = DateTime.Now.AddDays(-1).ToString("yyyy-M-d");

    // A saved-data file from key, value pairs (objects saved as JSON).
    static string Prefs(params object[] kv)
    {
        var d = new Dictionary<string, object>();
        // Keys and values alternate. Ints and strings go into the file as they are, and anything
        // else is stored as a JSON string inside the JSON. Prefs("notify", 0) writes {"notify":0},
        // and an array becomes a quoted JSON text.
        for (int i = 0; i < kv.Length; i += 2)
            d[(string)kv[i]] = kv[i + 1] is int || kv[i + 1] is string ? kv[i + 1] : JsonConvert.SerializeObject(kv[i + 1]);
        string p = Path.GetTempFileName();
        File.WriteAllText(p, JsonConvert.SerializeObject(d));
        return p;
    }

    // A saved game one move from a win: KD alone on column1, every other card home.
    static string NearWin(bool daily, int level = 0, params object[] more)
    {
        // index gives each of the thirteen CardSlot entries its anchorIndex. Entries 2 to 5 hold a
        // full face-up suit from rank 1 up. Entry 2 stops at 12, because its king is the lone card
        // on entry 6. All other entries are empty.
        int[] index = { 11, 10, 0, 1, 2, 3, 12, 13, 14, 15, 16, 17, 18 };
        var kv = Enumerable.Range(0, 13).SelectMany(i => new object[] { "CardSlot" + i, new { anchorIndex = index[i],
            cards = (i >= 2 && i < 6 ? Enumerable.Range(1, i == 2 ? 12 : 13) : Enumerable.Range(13, i == 6 ? 1 : 0))
                .Select(r => new { suit = i == 6 ? 0 : i - 2, rank = r, flip = true }) } }).ToList();
        // No history and a running score of 500 after 100 moves and 100 s. gameType is 1 for a
        // daily game and 0 otherwise, and the deal order is simply 0..51.
        kv.AddRange(new object[] { "MoveHistory", "[]", "Stats", "{\"score\":500,\"moves\":100,\"timeElapse\":100}",
            "GameInfo", new { gameType = daily ? 1 : 0, gameDateTime = Today, dailyIndex = level, dealOrder = Enumerable.Range(0, 52) } });
        // Any further key/value pairs the caller passes go into the same file, such as a month's
        // daily progress or a seven-day table.
        kv.AddRange(more);
        return Prefs(kv.ToArray());
    }

    // Wins through the rescue move a rewarded video earns.
    static void Win(Game g) => g.Run("click uiLaterBtn", "click video_bang", "click okBtn", "click video_bang", "wait 1");

    // Yesterday 400; today 755 and 300.
    static string Scores() => Prefs(
        "day7Status", Enumerable.Range(-1, 7).Select(i => new { score = i == -1 ? 400 : i == 0 ? 755 : 0, date = DateTime.Now.AddDays(i).ToString("yyyy-M-d") }),
        "scoreDataList", new[] { new { date = T, score = 755, moves = 101, time = 100 }, new { date = T, score = 300, moves = 90, time = 200 },
            new { date = Y, score = 400, moves = 95, time = 150 } });

    /// <summary>
    /// GameObject.Find only finds active objects, so this doubles as a check that the object is
    /// showing.
    /// </summary>
    static bool Active(string path) => GameObject.Find(path) != null;

    [Fact]
    public void OptionsSaveTogglesAndPickersAndRestyleTheTable()
    {
        // Localization.language is static and outlives the game, so it is put back even if an
        // assertion fails.
        try
        {
            using (Game g = new Game())
            {
                g.Run("click uiLaterBtn", "click uiOptionBtn", "click uiSound", "click uiMusic", "click uiDraw3", "click uiHint",
                    "click uiBackdropBtn", "click uiBackdrop/items3", "click uiCardBackBtn", "click uiCardBack/items2",
                    "click uiCardFrontBtn", "click uiCardFront/items4", "click uiLanguageBtn", "click uiLanguage/items2", "click uiContactUsBtn");
                Assert.DoesNotContain("items", g.Show());
                // The keys are read in this order: sound, music, cardMode, hint, style, backdrop,
                // cardback, language. Int keys default to -1, so a key never written would show up
                // as -1.
                Assert.Equal("0 0 3 0 3 BG03 Card-Back-BG-02 Chinese", string.Join(" ", new[] { "sound", "music", "cardMode", "hint", "style" }
                    .Select(k => PlayerPrefs.GetInt(k, -1) + "").Concat(new[] { "backdrop", "cardback", "language" }.Select(k => PlayerPrefs.GetString(k)))));
                Assert.Equal("Chinese", Localization.language);
                Assert.Contains("[music] stop music-bg", g.Output);
                Assert.Contains("[url] mailto:feedback@support.example?subject=Solitaire%20feedback%20(1.0.0", g.Output);

                // The table is only restyled after Confirm. The chosen front style switches on
                // styleGo[3], and the back sprite and backdrop texture take the picked names.
                g.Run("click uiConfirm");
                CardBase card = Driver.Find("3D").GetComponent<CardBase>();
                Assert.True(card.styleGo[3].activeSelf && !card.styleGo[0].activeSelf);
                Assert.Equal("Card-Back-BG-02", card.cardBackStyle[3].spriteName);
                Assert.Equal("BG03", g.gc.uiTableBackdrop.mainTexture.name);
                // Only output after this mark is checked, so sounds from earlier clicks do not
                // count. With sound off the move scores 5 but plays nothing.
                int mark = g.Output.Length;
                g.Run("click 3D");
                Assert.Equal("5", g.gc.uiScore.text);
                Assert.DoesNotContain("[sound]", g.Output.Substring(mark));
            }
        }
        finally
        {
            Localization.language = "English";
        }
    }

    [Fact]
    public void DailyCalendarPagesSelectsAndStartsALevel()
    {
        DateTime prev = Today.AddMonths(-1);
        // The month before: level one of its 1st is done.
        using (Game g = new Game(prefs: Prefs(prev.Year + "_" + prev.Month, new[] { 0 }.Concat(Enumerable.Repeat(-1, 30)))))
        {
            g.Run("click uiLaterBtn", "click uiRankBtn");
            string s = g.Show();
            // While the calendar is open the table is reported hidden. It opens on the current
            // month with today's cell marked.
            Assert.Contains("hidden", s);
            Assert.Contains("uiTitle=\"" + Today.ToString("MMMM") + "\"", s);
            Assert.Contains(" " + Today.Day + "!", s);
            // A day picked in the month before is let go when the page turns.
            g.Run("click uiPageButtonPrv", "click UI_Date(Clone)#28", "click uiPageButtonNext");
            Assert.Contains("uiDayTitle=\"" + Today.ToString("MMMM") + " 1\"", g.Show());

            // With no index, UI_Date(Clone) is the first date, the 1st. Its level one is done, so
            // the level buttons show DONE for one and PLAY for the next, and the line reads 0.33.
            g.Run("click uiPageButtonPrv", "click UI_Date(Clone)", "click uiPlayButton");
            s = g.Show();
            Assert.Contains("uiTitle=\"" + prev.ToString("MMMM") + "\"", s);
            Assert.Contains(" 1t* ", s);
            Assert.Contains("uiDayTitle=\"" + prev.ToString("MMMM") + " 1\"", s);
            Assert.Contains("daily_line=0.33", s);
            Assert.Contains("[oneBtn off] [twoBtn] [threeBtn] [daily_close] daily_play1=\"DONE\" daily_play2=\"PLAY\"", s);

            // Level three starts a daily game dated the 1st of that month. The zero-based
            // daily_index is 2, and cardMode is saved as 3.
            g.Run("click threeBtn");
            Assert.Equal(GameControl.GameType.daily, g.gc.gameType);
            Assert.Equal(new DateTime(prev.Year, prev.Month, 1), g.gc.gameDateTime);
            Assert.Equal(2, Singleton<AdSdk>.Instance.daily_index);
            Assert.Equal(3, PlayerPrefs.GetInt("cardMode"));
            Assert.DoesNotContain("hidden", g.Show());

            // Info pages (Escape closes them first), the notify toggle, the score board button.
            g.Run("click uiRankBtn", "click uiInfoButton");
            List<GameObject> pages = g.gc.uiDaily.uiDailyInfo.uiPageList;
            Assert.Equal(new[] { true, false, false, false }, pages.Select(p => p.activeSelf));
            g.Run("click uiPageNextBtn");
            Assert.Equal(new[] { false, true, false, false }, pages.Select(p => p.activeSelf));
            // Escape closes the innermost open page first. The info pages go and the calendar
            // stays open.
            g.Run("key escape", "wait 0.2");
            Assert.False(g.gc.uiDaily.uiDailyInfo.IsShowing());
            Assert.True(g.gc.uiDaily.IsShowing());
            // The check toggle turns notifications off and saves notify as 0. The leader button
            // opens the score board.
            g.Run("click uiCheckToggle", "click uiLeaderButton");
            Assert.Equal(0, PlayerPrefs.GetInt("notify", -1));
            Assert.Contains("[uiDaily2]", g.Show());
            Assert.DoesNotContain("[error]", g.Output);
        }
    }

    [Fact]
    public void DailyWinCrownsTheDay()
    {
        // The saved daily game is level 0 of today and one move from a win.
        using (Game g = new Game(prefs: NearWin(true)))
        {
            Win(g);
            g.Run("click uiConformBtn_daily");
            // Confirming the win records level index 0 for today.
            Assert.Equal(0, Singleton<DataDaily>.Instance.GetIndex(Today.Year, Today.Month, Today.Day));
            // The crown animation shows at once and is gone after four seconds.
            Assert.True(g.gc.uiDaily.uiGetCrown.gameObject.activeSelf);
            g.Run("wait 4");
            Assert.False(g.gc.uiDaily.uiGetCrown.gameObject.activeSelf);
            string s = g.Show();
            Assert.Contains(" " + Today.Day + "t", s);
            // The month and all-time counters both read 1 after the first solved day.
            Assert.Contains("uiMonthWinTimes=\"1\" uiAllWinTimes=\"1\"", s);
            g.Run("click uiCloseButton");
            Assert.DoesNotContain("hidden", g.Show());
        }
    }

    [Fact]
    public void ScoreBoardListsTodayAndSevenDaysAndTheTip()
    {
        using (Game g = new Game(prefs: Scores()))
        {
            // The score board opens from the in-game tip box, not from the daily calendar.
            g.Run("click uiLaterBtn", "click uiGameBtn", "click uiGameTipBox/uiScoreBtn");
            string s = g.Show();
            // Today's tab lists the two scores from today, 755 then 300. The third row shows "--"
            // because there is no third score; yesterday's 400 is excluded.
            Assert.Contains("uiTabToggle1:on uiTabToggle2:off uiDate=\"" + T + "\" uiScore=\"755\" uiIndex=\"1\" uiDate=\"" + T
                + "\" uiScore=\"300\" uiIndex=\"2\" uiDate=\"--\"", s);
            // Only the first row, the day's best, carries the best badge.
            Assert.Equal(new[] { true, false }, g.gc.uiDaily2.todayItemList.Take(2).Select(i => i.uiBestGo.activeSelf));
            Assert.Contains("uiCrown01:on uiCrown03:off", s);
            // The bar at 0.29 fits two of the seven days having a score (2 / 7 ≈ 0.2857).
            Assert.Contains("uiDay7Bar=0.29", s);
            // The table starts at yesterday, so index 1 is today, whose 755 is the week's best.
            Assert.True(g.gc.uiDaily2.uiDay7Record[1].activeSelf);

            g.Run("click uiTabToggle2");
            s = g.Show();
            // The second tab ranks whole days by score, so today's 755 comes before yesterday's
            // 400.
            Assert.Contains("uiTabToggle2:on uiDate=\"" + T + "\" uiScore=\"755\" uiIndex=\"1\" uiDate=\"" + Y + "\" uiScore=\"400\" uiIndex=\"2\"", s);
            Assert.DoesNotContain("uiTodayTip", s);
            g.Run("press uiTipBGGo");
            // The tip shows the day's best in each figure, even though they come from different
            // entries: the highest score 755, the shortest time 100 s as "01:40", and the fewest
            // moves, 90.
            Assert.Contains("uiTodayTipScore=\"755\" uiTodayTipTime=\"01:40\" uiTodayTipMoves=\"90\" uiTodayTipDate=\"" + T + "\"", g.Show());
            g.Run("click uiTabToggle1");
            Assert.DoesNotContain("uiTodayTip", g.Show());
        }
    }

    [Fact]
    public void SevenDayChallengeShowsCrownsHistoryAndTabs()
    {
        using (Game g = new Game(prefs: Scores()))
        {
            g.Run("click uiLaterBtn", "click uiGameBtn", "click uiDaily7Btn");
            // The first two items in the challenge show done markers and the third does not.
            Assert.Equal(new[] { true, true, false }, new[] { 1, 2, 3 }.Select(i => Active("uiDailyItemGoList" + i + "/UI_Daily3Item(Clone)/uiDoneGo")));

            g.Run("click uiTab2SelectBtn");
            string s = g.Show();
            Assert.Contains("[uiTab2SelectedBtn] [uiTab1SelectBtn]", s);
            Assert.Contains("uiDate=\"" + Y + "\" uiScore=\"400\" uiNo=\"1\" uiDate=\"" + T + "\" uiScore=\"755\" uiNo=\"2\" uiDate=\"--\"", s);
            // In history only the second entry, today's, shows the icon. The first tab's items are
            // gone from the scene once the second tab is selected.
            Assert.Equal(new[] { false, true, false }, new[] { 1, 2, 3 }.Select(i => Active("uiDailyHistoryItemGoList" + i + "/UI_Daily3HistoryItem(Clone)/uiIconGo")));
            Assert.False(Active("uiDailyItemGoList1/UI_Daily3Item(Clone)"));
        }
    }

    [Fact]
    public void StatisticsShowTotalsByModeAndReset()
    {
        var draw1 = new { gamePlayed = 4, gameWon = 2, winningStreak = 1, bestMoves = 90, bestScore = 700, bestTime = 125, cumulativeScore = 1500 };
        var draw3 = new { gamePlayed = 2, gameWon = 1, winningStreak = 0, bestMoves = 80, bestScore = 600, bestTime = 200, cumulativeScore = 600 };
        using (Game g = new Game(prefs: Prefs("draw1ModelStats", draw1, "draw3ModelStats", draw3)))
        {
            g.Run("click uiLaterBtn", "click uiGameBtn", "click uiStatsBtn");
            // Reads the eight labels of one row, name1 to name8, from the displayed text and joins
            // them with spaces.
            Func<string, string> labels = name => string.Join(" ", Enumerable.Range(1, 8).Select(i => Regex.Match(g.Show(), name + i + "=\"([^\"]*)\"").Groups[1].Value));
            // The total row combines both modes: 4 + 2 played, 2 + 1 won, 50%, the larger streak
            // 1, the fewer moves 80, the higher score 700, the shorter time 125 s as 02:05, and
            // 1500 + 600 = 2100.
            Assert.Equal("6 3 50% 1 80 700 02:05 2100", labels("totalLabels"));
            Assert.Equal("4 2 50% 1 90 700 02:05 1500", labels("draw1Labels"));
            Assert.Equal("2 1 50% 0 80 600 03:20 600", labels("draw3Labels"));
            // Reset zeroes every label and saves a zeroed draw-1 record at once.
            g.Run("click uiResetBtn");
            Assert.Equal("0 0 0% 0 0 0 --:-- 0", labels("totalLabels"));
            Assert.Contains("\"gamePlayed\":0", PlayerPrefs.GetString("draw1ModelStats"));
        }
    }

    [Fact]
    public void DailyNoticeShowsOnceADayAndPlayOpensTheCalendar()
    {
        string prefs;
        using (Game g = new Game())
        {
            // On a first launch the daily notice shows. Playing from it closes the notice and
            // opens the calendar.
            Assert.Contains("[uiDailyNotice]", g.Show());
            g.Run("click uiPlayBtn");
            Assert.DoesNotContain("[uiDailyNotice]", g.Show());
            Assert.Contains("[uiDaily]", g.Show());
            prefs = g.prefs;
        }
        // Relaunching with the same file on the same day does not show the notice again.
        using (Game g = new Game(prefs: prefs))
        {
            Assert.DoesNotContain("[uiDailyNotice]", g.Show());
        }
    }

    [Fact]
    public void BottomBarSlidesShowsTipsFlashesAndCrossPromotes()
    {
        using (Game g = new Game(prefs: NearWin(false)))
        {
            UIBottom bar = g.gc.uiBottom;
            // The option tip shows because newCardbackNotice defaults to 1. The bar starts at its
            // tween's from position.
            Assert.True(bar.uiOptionTipGo.activeSelf);
            Assert.Equal(bar.uiTween.from, bar.uiTween.transform.localPosition);
            // The up/down button slides the bar to the tween's to position. Tapping the background
            // slides it back.
            g.Run("click uiUpDownBtn", "wait 1");
            Assert.Contains("menu:hidden", g.Show());
            Assert.Equal(bar.uiTween.to, bar.uiTween.transform.localPosition);
            g.Run("click uiBackGroundGo", "wait 1");
            Assert.Contains("menu:shown", g.Show());
            Assert.Equal(bar.uiTween.from, bar.uiTween.transform.localPosition);

            // Opening options hides the tip for good by saving newCardbackNotice as 0.
            g.Run("click uiOptionBtn");
            Assert.False(bar.uiOptionTipGo.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("newCardbackNotice", -1));
            // The ads button opens the cross-promotion panel with ads_type 1, not the exit panel.
            // Tapping a game logs an event and calls into Java.
            g.Run("click uiConfirm", "click AdsBtn", "click freeCellBtn");
            Assert.True(g.gc.curAds.curPanel.activeInHierarchy && !g.gc.curAds.ExitPanel.activeSelf);
            Assert.Equal(1, g.gc.ads_type);
            Assert.Contains("[event] 互推/Game/接龙-空档", g.Output);
            Assert.Contains("[java] com.unity3d.player.UnityPlayer.currentActivity.goToFreeCell()", g.Output);

            g.Run("click CloseBtn");
            // After a win the new-game button flashes until it is tapped.
            Win(g);
            Assert.True(bar.uiTweenFlashing.gameObject.activeSelf);
            g.Run("click uiNewGameBtn");
            Assert.False(bar.uiTweenFlashing.gameObject.activeSelf);
        }
    }

    [Fact]
    public void EscapeClosesDialogsElseOffersExitWithCrossPromotion()
    {
        using (Game g = new Game())
        {
            CurAds ads = g.gc.curAds;
            // With the backdrop picker open over options, the first Escape closes only the picker
            // and the second closes options.
            g.Run("click uiLaterBtn", "click uiOptionBtn", "click uiBackdropBtn", "key escape", "wait 0.2");
            Assert.True(g.gc.uiOption.IsShowing() && !g.gc.uiOption.uiBackdrop.IsShowing());
            g.Run("key escape", "wait 0.2");
            Assert.False(g.gc.uiOption.IsShowing());
            // Escape also closes the cross-promotion panel opened from the ads button.
            g.Run("click AdsBtn", "key escape");
            Assert.False(ads.gameObject.activeSelf);

            // With nothing open, Escape shows the exit panel with ads_type 2, and its buttons log
            // under the exit event.
            g.Run("key escape");
            Assert.True(ads.ExitPanel.activeInHierarchy && !ads.curPanel.activeSelf);
            Assert.Equal(2, g.gc.ads_type);
            g.Run("click spiderBtn1");
            Assert.Contains("[event] 互推/Exit/接龙-蜘蛛", g.Output);
            Assert.Contains("[java] com.unity3d.player.UnityPlayer.currentActivity.goToSpider()", g.Output);
            g.Run("click NoBtn");
            Assert.False(ads.gameObject.activeSelf);

            // After a move, confirming exit asks the engine to quit, schedules notifications and
            // saves the game info to the file.
            g.Run("click 3D", "key escape", "click yesBtn");
            Assert.True(Engine.quitRequested);
            Assert.Contains("[notification] schedule", g.Output);
            Assert.Contains("\"GameInfo\": \"{", File.ReadAllText(g.prefs));
        }
    }

    [Fact]
    public void PushedNoticeShowsItsTextAndGoLeadsWhereItSays()
    {
        foreach (string where in new[] { "dayDaily", "setting", "mainGame" })
        {
            using (Game g = new Game())
            {
                // The message's fields are separated by ':'. The second picks where Go leads, and
                // %s in the text is filled with the win percentage, 0% here.
                g.Run("click uiLaterBtn", "click 3D", "message NoticeControl CallBack hi:" + where + ":Your winning percentage is %s Refresh this record!:3:false:5:2");
                Assert.Contains("[PushDlg] [pushClose] [pushGo] pushText=\"Your winning percentage is 0% Refresh this record!\"", g.Show());
                g.Run("click pushGo");
                string s = g.Show();
                // Go logs an event built from the message's last two fields, 5 and 2.
                Assert.Contains("[event] click2/5/2", g.Output);
                Assert.Equal(where == "dayDaily", s.Contains("[uiDaily]"));
                Assert.Equal(where == "setting", s.Contains("[uiOption]"));
                // Only mainGame deals a new game: cardMode becomes 3 and the move counter resets
                // to 0. The other destinations keep the one move made by tapping 3D.
                Assert.Equal(where == "mainGame" ? 3 : 1, Singleton<GameSetting>.Instance.cardMode);
                Assert.Equal(where == "mainGame" ? "0" : "1", g.gc.uiMoves.text);
            }
        }
    }

    [Fact]
    public void LocalNotificationsOnExitAndTheWinCancel()
    {
        using (Game g = new Game())
        {
            g.Run("click uiLaterBtn", "click 3D", "key escape");
            // Noon tomorrow and the current time are taken just before exit, so the daily
            // reminder's delay can be checked within a few seconds.
            DateTime noon = DateTime.Today.AddDays(1).AddHours(12), now = DateTime.Now;
            g.Run("click yesBtn");
            string[] lines = g.Output.Split('\n').Where(l => l.StartsWith("[notification]")).ToArray();
            // With a game begun and notifications on, three are scheduled: #2 after one hour, #1
            // at noon tomorrow, and #3 after three days (259200 s, or one less if a second ticks
            // over).
            Assert.Equal(3, lines.Length);
            Assert.StartsWith("[notification] schedule #2 in 3600 s: Solitaire - You have an unfinished game", lines[0]);
            Match daily = Regex.Match(lines[1], @"^\[notification\] schedule #1 in (\d+) s: Solitaire - Today's daily challenge is ready");
            Assert.InRange(int.Parse(daily.Groups[1].Value), (noon - now).TotalSeconds - 3, (noon - now).TotalSeconds + 1);
            Assert.Matches(@"^\[notification\] schedule #3 in (259199|259200) s: Solitaire - Today's", lines[2]);
        }
        using (Game g = new Game(prefs: Prefs("notify", 0)))
        {
            // With notify saved as 0 and no move made, only #3 is scheduled.
            g.Run("click uiLaterBtn", "key escape", "click yesBtn");   // no game begun, no daily reminder
            Assert.Equal(new[] { "#3" }, Regex.Matches(g.Output, @"\[notification\] schedule (#\d)").Select(m => m.Groups[1].Value));
        }
        using (Game g = new Game(prefs: NearWin(false)))
        {
            // Winning cancels the unfinished-game reminder, #2.
            Win(g);
            Assert.Contains("[notification] cancel #2", g.Output);
        }
    }

    [Fact]
    public void DebugDealLaysTheColumnsExactly()
    {
        using (Game g = new Game())
        {
            // Each string lists one column's cards from the bottom up.
            string[] columns = { "2D", "JS 7C", "6C QC 4D", "10S QD 9S KH", "4H AS 10D 2C 9D", "8S 4C 10H 8H 2H 3D", "QH 5C 3C 7H 5S KD 4S" };
            Assert.Equal(columns, g.gc.cardAnchorList.Select(c => string.Join(" ", c.cardStack.Select(x => x.name))));
        }
    }

    [Fact]
    public void LoadingSpinsThenLoadsMain()
    {
        using (Game g = new Game("loading"))
        {
            // Loading logs its event and then loads the main scene. Once loaded, GameControl
            // exists and the loading object is gone.
            Assert.Contains("[event] 场景/进入Loading界面/", g.Output);
            Assert.True(GameControl.gameControl != null);
            Assert.Null(GameObject.Find("loading"));
        }
        // A new driver runs only the loading scene's first frame, so the spinner's angle can be
        // read before main replaces it.
        new Driver(false, "loading");   // its first frame, before main replaces it
        float angle = GameObject.Find("loading").transform.localEulerAngles.z;
        // The engine is reset before the assertion, so a failure leaves no scene behind. One frame
        // turns the spinner by 150 × FrameTime degrees backwards from 360.
        Engine.Reset();
        Assert.Equal(360 - 150 * Driver.FrameTime, angle, 2);
    }

    [Fact]
    public void GameChooserLoadsSolitaireAndReportsMissingScenes()
    {
        using (Game g = new Game("menu"))
        {
            // The other games' scenes cannot be loaded: each tap logs an error and the solitaire
            // game never starts.
            g.Run("click btnSpider", "click btnfreeCell", "click btnPyramid");
            foreach (string scene in new[] { "spiderGame", "kongdang", "pyrimadGame" })
                Assert.Contains("[error] Scene '" + scene + "' couldn't be loaded", g.Output);
            Assert.True(GameControl.gameControl == null);
            // Escape shows the exit confirmation. Yes asks Java to quit, and the next Escape
            // leaves the confirmation closed.
            g.Run("key escape");
            Assert.Contains("[exit_yes] [exit_no]", g.Show());
            g.Run("click exit_yes", "key escape");
            Assert.Contains("[java] com.unity3d.player.UnityPlayer.currentActivity.quitSelf()", g.Output);
            Assert.DoesNotContain("exit_yes", g.Show());
            g.Run("click btnSolitaire");
            Assert.True(GameControl.gameControl != null);
        }
    }

    // 18000 frames of the main scene: some 17 s.
    [Fact]
    public void FpsReportAfterTenHalfMinuteSamples()
    {
        using (Game g = new Game())
        {
            // Samples are taken every half minute and a report goes out after ten of them. None
            // has gone out at 290 s, and one has by 306 s.
            g.driver.Wait(290);
            Assert.DoesNotContain("[event] FPS/", g.Output);
            g.driver.Wait(16);
            Assert.Matches(@"\[event\] FPS/min:[\d.]+--avg:[\d.]+--max:[\d.]+/", g.Output);
            // the next report averages its own ten samples alone
            g.driver.Wait(310);
            Match second = Regex.Matches(g.Output, @"FPS/min:[\d.]+--avg:([\d.]+)--max:([\d.]+)")[1];
            Assert.True(float.Parse(second.Groups[1].Value) <= float.Parse(second.Groups[2].Value));
        }
    }

    [Fact]
    public void SpriteAnimationPlaysEveryFourSeconds()
    {
        using (Game g = new Game())
        {
            UISpriteAnimation ani = GameObject.Find("Delay").GetComponent<UISpriteAnimation>();
            var starts = new List<float>();
            // Starts are recorded on frames where the animation goes from stopped to playing.
            // Within the first 10 s they fall at 4 s and 8 s.
            for (bool was = ani.isPlaying; Time.time < 10; was = ani.isPlaying)
            {
                g.driver.Frame();
                if (ani.isPlaying && !was) starts.Add(Time.time);
            }
            Assert.Equal(new[] { 4.0, 8.0 }, starts.Select(t => Math.Round(t, 1)));
        }
    }

    [Fact]
    public void ViewportCameraFollowsTheTableCorners()
    {
        using (Game g = new Game())
        {
            Camera cam = GameObject.Find("viewportCamera").GetComponent<Camera>();
            // Corners (-360, 560), (360, -520) of a 1280-high UI on 720x1280.
            double[] rect = { cam.rect.x, cam.rect.y, cam.rect.width, cam.rect.height }, expected = { 0, 120 / 1280.0, 1, 1080 / 1280.0 };
            for (int i = 0; i < 4; i++) Assert.Equal(expected[i], rect[i], 1e-4);
            Assert.Equal(cam.rect.height, cam.orthographicSize);
            // Opening the calendar turns the table camera off, and closing the calendar turns it
            // back on.
            g.Run("click uiLaterBtn", "click uiRankBtn");
            Assert.False(cam.enabled);
            g.Run("click uiCloseButton");
            Assert.True(cam.enabled);
        }
    }

    // Faults they rest on.

    // A resumed game's cards answer taps: each card's Start runs before the slots first lay them out.
    [Fact]
    public void ResumedGameAnswersTaps()
    {
        using (Game g = new Game(prefs: NearWin(false)))
        {
            // Tapping the lone king of a resumed game moves it home and shows the win dialog.
            g.Run("click uiLaterBtn", "click KD", "wait 1");
            Assert.Contains("[uiGameWin]", g.Show());
        }
    }

    // A day that was the week's best shows its marker again once another day beats it.
    [Fact]
    public void ScoreBoardGivesTheFormerBestDayItsMarkerBack()
    {
        // The seven-day table holds only yesterday's 400, so yesterday starts as the week's best.
        using (Game g = new Game(prefs: NearWin(false, 0, "day7Status", Enumerable.Range(-1, 7).Select(i =>
            new { score = i == -1 ? 400 : 0, date = DateTime.Now.AddDays(i).ToString("yyyy-M-d") }))))
        {
            // A game is started from the score board and then won. It scores above 400, so today
            // takes the record from yesterday.
            g.Run("click uiLaterBtn", "click uiGameBtn", "click uiGameTipBox/uiScoreBtn", "click uiDaily2/uiConfirmBtn", "wait 1",
                "click KD", "wait 1", "click uiConformBtn", "click uiGameBtn", "click uiGameTipBox/uiScoreBtn");
            UIDaily2 board = g.gc.uiDaily2;
            // Yesterday's toggle is shown again and switched on, while the record marker has moved
            // from entry 0 to entry 1, today.
            Assert.True(board.uiDay7Toggle[0].gameObject.activeSelf && board.uiDay7Toggle[0].value);
            Assert.Equal(new[] { false, true }, board.uiDay7Record.Take(2).Select(r => r.activeSelf));
        }
    }

    // With every day played none is picked, and Play waits for a tapped day.
    [Fact]
    public void DailyPlayWaitsForATappedDayWhenEveryDayHasProgress()
    {
        // Every day of the current month has level index 0, so no day is picked when the calendar
        // opens.
        using (Game g = new Game(prefs: Prefs(Today.Year + "_" + Today.Month, Enumerable.Repeat(0, 31))))
        {
            g.Run("click uiLaterBtn", "click uiRankBtn", "click uiPlayButton");
            // Play with nothing picked shows no level buttons. After a date is tapped, Play shows
            // them.
            Assert.DoesNotContain("[oneBtn", g.Show());
            g.Run("click UI_Date(Clone)", "click uiPlayButton");
            Assert.Contains("[oneBtn off] [twoBtn]", g.Show());
            Assert.DoesNotContain("[error]", g.Output);
        }
    }

    [Fact]
    public void DailyDealIsFixedByDateAndLevel()
    {
        // The real deal is used here rather than the debug one. The deal is taken from the column
        // lines of the shown text.
        Func<string, string> deal = level =>
        {
            using (Game g = new Game(debugDeal: false))
            {
                g.Run("click uiLaterBtn", "click uiRankBtn", "click uiPlayButton", "click " + level, "wait 2");
                return string.Join("|", g.Show().Split('\n').Where(l => l.StartsWith("column")));
            }
        };
        // The same level gives the same deal across launches, and a different level gives a
        // different deal.
        Assert.Equal(deal("oneBtn"), deal("oneBtn"));
        Assert.NotEqual(deal("oneBtn"), deal("twoBtn"));
    }

    [Theory]
    [InlineData(1, 0)]      // level one done every day this month, level two won
    [InlineData(0, 10)]     // levels one and two done, level one won again
    public void SecondDailyLevelTurnsTheBronzeCrownGold(int level, int done)
    {
        string key = Today.Year + "_" + Today.Month;
        // Every day of this month is saved with the given progress, and the saved daily game is
        // one move from winning the given level.
        using (Game g = new Game(prefs: NearWin(true, level, key, Enumerable.Repeat(done, 31))))
        {
            Win(g);
            g.Run("click uiConformBtn_daily", "wait 3.5");
            // In both cases today ends at index 10: winning level two after level one, or winning
            // level one again after both.
            Assert.Equal(10, Singleton<DataDaily>.Instance.GetIndex(Today.Year, Today.Month, Today.Day));
            // Today's cell takes the "c" marker. The all-time counter stays 0 because today
            // already had progress before this win.
            Assert.Contains(" " + Today.Day + "c", g.Show());
            Assert.Contains("uiAllWinTimes=\"0\"", g.Show());
        }
    }
}
