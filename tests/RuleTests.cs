// Rules the game rests on: where a card may go, scoring and undo records, per-game and lifetime
// statistics, the score board's tables, the daily calendar's data, settings, the debug deal's
// parser and the saved game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class RuleTests : IDisposable
{
    /// <summary>
    /// Path.GetTempFileName creates an empty file at this path. The constructor deletes it, so the
    /// first launch finds no saved data. Restart then points PlayerPrefs here, so every save in a
    /// test lands in this file.
    /// </summary>
    readonly string prefs = Path.GetTempFileName();

    // No scene: singletons are made on demand with their own saved data.
    public RuleTests()
    {
        // Deleting before the first Restart makes each test begin like a first install: every
        // singleton starts from its defaults, not from data another test left behind.
        File.Delete(prefs);
        Restart();
    }

    /// <summary>
    /// Engine.Reset drops every object made during the test before the file is removed, so no saved
    /// data outlives the test.
    /// </summary>
    public void Dispose()
    {
        Engine.Reset();
        File.Delete(prefs);
    }

    // Like a new launch: every object goes, saved data is read again from the file.
    void Restart()
    {
        // Reset first, then point PlayerPrefs at the same file. The next Singleton<...>.Instance
        // is then made afresh and loads whatever the previous "launch" saved. Tests must fetch the
        // instance again after calling this, as TotalStatsKeepsDraw1AndDraw3ApartAndSavesThem
        // does, because the old reference belongs to the discarded launch.
        Engine.Reset();
        PlayerPrefs.path = prefs;
    }

    /// <summary>
    /// Cards are scene objects named by rank then suit letter, such as "AD", "10S" or "KH". The
    /// lookup goes through the object's name to its CardBase.
    /// </summary>
    static CardBase C(string name) { return Driver.Find(name).GetComponent<CardBase>(); }
    static List<CardBase> L(params string[] names) { return names.Select(C).ToList(); }
    /// <summary>
    /// The "yyyy-M-d" form has no leading zeros, the same form the score tables store, so plain
    /// string comparison works. Today(6) is the date six days ahead.
    /// </summary>
    static string Today(int days = 0) { return DateTime.Now.AddDays(days).ToString("yyyy-M-d"); }

    /*************************** slots and MoveRule ***************************/

    [Fact]
    public void FoundationTakesAceOnEmptyThenSameSuitOneUp()
    {
        using (Game g = new Game())
        {
            // With the debug deal every foundation starts empty, so index 0 shows the empty-pile
            // rule first and then the rule for a pile with an ace on it.
            CardSite site = g.gc.cardSiteList[0];
            Assert.True(site.CanDropCard(C("AD")));
            Assert.False(site.CanDropCard(C("2D")));        // empty: only an ace
            site.AddCards(L("AD"));
            Assert.True(site.CanDropCard(C("2D")));
            Assert.False(site.CanDropCard(C("2H")));        // other suit
            Assert.False(site.CanDropCard(C("3D")));        // gap
        }
    }

    [Fact]
    public void ColumnTakesKingOnEmptyThenOppositeColourOneDown()
    {
        using (Game g = new Game())
        {
            CardAnchor column = g.gc.cardAnchorList[0];
            // The debug deal puts 2D on column1, so the column is emptied before the empty-pile
            // rule is checked.
            column.Clear();
            Assert.True(column.CanDropCard(C("KD")));
            Assert.False(column.CanDropCard(C("QH")));      // empty: only a king
            // 8S is black, so only a red seven fits: 7H does, 7C is the same colour, 6H skips a
            // rank and 9H goes the wrong way.
            column.AddCards(L("8S"));
            Assert.True(column.CanDropCard(C("7H")));
            Assert.False(column.CanDropCard(C("7C")));      // same colour
            Assert.False(column.CanDropCard(C("6H")));      // gap
            Assert.False(column.CanDropCard(C("9H")));      // one up
        }
    }

    [Fact]
    public void SmartMovePrefersFoundationForOneCardAndColumnForRun()
    {
        using (Game g = new Game())
        {
            // In the debug deal column6's top is 3D, so 2C could go either on the foundation
            // holding AC or on 3D. The three calls show that a single card goes to the foundation,
            // that a run of two goes to the column, and what happens when nothing fits.
            MoveRule rule = Singleton<MoveRule>.Instance;
            g.gc.cardSiteList[1].AddCards(L("AC"));        // 2C now fits foundation2 and 3D on column6
            CardSlot target = null;
            Assert.True(rule.SmartMove(L("2C"), g.gc.cardDraw, ref target));
            Assert.Same(g.gc.cardSiteList[1], target);
            target = null;
            Assert.True(rule.SmartMove(L("2C", "AH"), g.gc.cardDraw, ref target));
            Assert.Same(g.gc.cardAnchorList[5], target);
            target = null;
            // 5H fits no pile, so SmartMove returns false and leaves target as it was, still null.
            Assert.False(rule.SmartMove(L("5H"), g.gc.cardDeck, ref target));
            Assert.Null(target);
        }
    }

    [Fact]
    public void ReleasePicksOverlappedPileNeverTheSource()
    {
        using (Game g = new Game())
        {
            MoveRule rule = Singleton<MoveRule>.Instance;
            // Column7's top is 4S. A red 3 on a black 4 is legal, so only the card's position
            // decides whether Release accepts it.
            CardBase d3 = C("3D");                          // top of column6, fits 4S on column7
            CardSlot target = null;
            // The card still sits on column6, overlapping nothing but its own pile, so Release
            // finds no target even though a legal one exists.
            Assert.False(rule.Release(L("3D"), ref target)); // not over column7
            // Putting 3D at 4S's position makes the two overlap, and that overlap is what Release
            // tests for.
            d3.SetPosition(C("4S").GetPosition());
            Assert.True(rule.Release(L("3D"), ref target));
            Assert.Same(g.gc.cardAnchorList[6], target);

            // A source whose top would take the run's first card is still refused.
            CardAnchor column1 = g.gc.cardAnchorList[0];
            // Column1 now holds 3D under 4C. Its top, 4C, would legally take 3D, and the check on
            // the next lines proves it. Release must still refuse to drop a run back onto the pile
            // it came from.
            column1.Clear();
            column1.AddCards(L("3D", "4C"));
            // Both cards go far from every pile, so the only candidate pile left is the source
            // itself.
            Vector3 far = new Vector3(5000, 5000, 0);
            d3.SetPosition(far);
            C("4C").SetPosition(far);
            Assert.True(column1.CanDropCard(d3));
            target = null;
            Assert.False(rule.Release(L("3D", "4C"), ref target));
            Assert.Null(target);
        }
    }

    /*************************** scoring and undo records ***************************/

    [Fact]
    public void MoveHistoryScoresEachKindOfMove()
    {
        MoveHistory history = Singleton<MoveHistory>.Instance;
        Stats stats = Stats.Instance;
        // Each tuple is a move (from, to, count, flip), the score that move should carry, and
        // Stats.score after it. The running total goes 10, then 10 - 10 = 0, then 0 + 5 = 5, then
        // 5 + 5 = 10, then 10 + 0 = 10.
        var cases = new[] {
            (Move.CreateMove(12, 0, 1, false), 10, 10),     // to a foundation
            (Move.CreateMove(9, 12, 1, false), -10, 0),     // out of a foundation (landscape)
            (Move.CreateMove(12, 13, 1, true), 5, 5),       // uncovers a face-down card
            (Move.CreateMove(11, 10, 1, false), 5, 10),     // draw from the stock
            (Move.CreateMove(10, 12, 1, false), 0, 10),     // waste to a column
        };
        foreach (var (move, score, total) in cases)
        {
            // Add scores the move, adds its score to Stats and counts one move. Both are checked
            // after every step, so the order of the cases matters.
            history.Add(move);
            Assert.Equal(score, move.score);
            Assert.Equal(total, stats.score);
        }
        // Five Adds give five moves and five history entries. Scoring never removes an entry.
        Assert.Equal(5, stats.moves);
        Assert.Equal(5, history.Count());
    }

    [Fact]
    public void PopReturnsLastMoveCountsAMoveAndNullWhenEmpty()
    {
        MoveHistory history = Singleton<MoveHistory>.Instance;
        Move first = Move.CreateMove(12, 13, 1, false), last = Move.CreateMove(13, 14, 2, false);
        history.Add(first);
        history.Add(last);
        // Pop returns the most recent move first. Undoing counts as a move too: two Adds plus one
        // Pop make 3.
        Assert.Same(last, history.Pop());
        Assert.Equal(3, Stats.Instance.moves);
        Assert.Same(first, history.Pop());
        // Popping an empty history returns null and counts nothing: the count stays at 4 after two
        // successful Pops.
        Assert.Null(history.Pop());
        Assert.Equal(4, Stats.Instance.moves);
    }

    /*************************** Stats ***************************/

    [Fact]
    public void StatsTimeShowsHoursOnlyWhenThereAreAny()
    {
        Stats s = Stats.Instance;
        // FromJsonString replaces the banked seconds. 125 s is 2 min 5 s, shown as "02:05" with no
        // hour field. 3725 s is 1 h 2 min 5 s, so the hour field appears.
        s.FromJsonString("{\"score\":0,\"moves\":0,\"timeElapse\":125}");
        Assert.Equal("02:05", s.time);
        s.FromJsonString("{\"score\":0,\"moves\":0,\"timeElapse\":3725}");
        Assert.Equal("01:02:05", s.time);
        s.StartCounting();                                  // running clock: timeElapse + now - start
        // Once running, the shown time is the banked 3725 s plus the wall-clock seconds since
        // StartCounting. The pattern allows 05 or 06 in case a second boundary passes during the
        // call.
        Assert.Matches("^01:02:0[56]$", s.time);
    }

    [Fact]
    public void StatsWinBonusAndScoreNeverBelowZero()
    {
        Stats s = Stats.Instance;
        // Expected after the win bonus: 860 for a score of 100 with 26 moves in 150 s. The second
        // case, with zero elapsed seconds and 52 moves, expects 24300.
        s.FromJsonString("{\"score\":100,\"moves\":26,\"timeElapse\":150}");
        s.SetWin();
        Assert.Equal(100 + 2 * 80 + 2 * 300, s.score);
        s.FromJsonString("{\"score\":0,\"moves\":52,\"timeElapse\":0}");
        s.SetWin();                                         // won inside the first second
        Assert.Equal(300 * 80 + 300, s.score);

        s.FromJsonString("{\"score\":5,\"moves\":1,\"timeElapse\":1}");
        // MinusScore takes 5 down to 2. Taking 20 more would go below zero, so the score stops at
        // 0.
        s.MinusScore(3);
        Assert.Equal(2, s.score);
        s.MinusScore(20);
        Assert.Equal(0, s.score);
        // MoveOutSite still reports -10 as the move's score while the total stays clamped at 0.
        Assert.Equal(-10, s.MoveOutSite());
        Assert.Equal(0, s.score);
    }

    [Fact]
    public void StatsClockCountsOnlyWhileRunning()
    {
        Stats s = Stats.Instance;
        // Pausing a clock that never started has no start time to bank from, so timeElapse stays
        // 0.
        s.Pause();                                          // never started: nothing to bank
        Assert.Equal(0, s.timeElapse);
        s.AddMoves();                                       // the first move starts the clock
        Assert.False(s.pause);
        // Sleeping a little over a second guarantees at least one whole second is banked. The
        // upper bound of 2 allows for slow scheduling.
        Thread.Sleep(1100);
        s.Pause();
        int banked = s.timeElapse;
        Assert.InRange(banked, 1, 2);
        // While paused, the shown time is built from banked seconds only, so it must not change
        // across another sleep of over a second.
        string shown = s.time;
        Thread.Sleep(1100);
        Assert.Equal(shown, s.time);
        s.Pause();                                          // paused again: nothing more to bank
        Assert.Equal(banked, s.timeElapse);
        // Starting and pausing at once banks at most the one second that may tick over between the
        // two calls. The second slept while paused is never added.
        s.StartCounting();
        s.Pause();
        Assert.InRange(s.timeElapse, banked, banked + 1);   // the paused second is not counted
    }

    /*************************** TotalStats ***************************/

    [Fact]
    public void TotalStatsKeepsBestsAndStreakOfConsecutiveWins()
    {
        TotalStats ts = Singleton<TotalStats>.Instance;
        // d1 is read after each later call, so the test relies on SetGameStats updating this
        // object in place. The arguments are mode, win, score, moves and seconds.
        TotalStats.Stats d1 = ts.GetDraw1Stats();
        // A best of 0 means "none yet". A loss raises bestScore but leaves bestMoves and bestTime
        // unset.
        ts.SetGameStats(1, false, 400, 100, 300);           // a loss seeds the best score only
        Assert.Equal((400, 0, 0, 0), (d1.bestScore, d1.bestMoves, d1.bestTime, d1.winningStreak));
        ts.SetGameStats(1, true, 500, 120, 200);            // a win after a loss starts the streak
        Assert.Equal((500, 120, 200, 1), (d1.bestScore, d1.bestMoves, d1.bestTime, d1.winningStreak));
        // Zero moves and zero seconds are smaller than 120 and 200, yet they are treated as no
        // result, so the bests stand. Only the streak rises.
        ts.SetGameStats(1, true, 0, 0, 0);                  // zeros never beat a best
        Assert.Equal((500, 120, 200, 2), (d1.bestScore, d1.bestMoves, d1.bestTime, d1.winningStreak));
        ts.SetGameStats(1, false, 100, 50, 50);             // a loss ends the streak and sets no best
        Assert.Equal((500, 120, 200, 0), (d1.bestScore, d1.bestMoves, d1.bestTime, d1.winningStreak));
        // All four games count as played and all their scores add up: 400 + 500 + 0 + 100 = 1000.
        Assert.Equal((4, 2, 1000), (d1.gamePlayed, d1.gameWon, d1.cumulativeScore));
    }

    [Fact]
    public void TotalStatsKeepsDraw1AndDraw3ApartAndSavesThem()
    {
        TotalStats ts = Singleton<TotalStats>.Instance;
        ts.SetGameStats(1, true, 300, 90, 100);
        ts.SetGameStats(3, false, 200, 80, 150);
        // Reloading from the file shows both modes were saved separately: draw-1 has one win at
        // 300, draw-3 one loss at 200.
        Restart();
        ts = Singleton<TotalStats>.Instance;
        Assert.Equal((1, 1, 300), (ts.GetDraw1Stats().gamePlayed, ts.GetDraw1Stats().gameWon, ts.GetDraw1Stats().bestScore));
        Assert.Equal((1, 0, 200), (ts.GetDraw3Stats().gamePlayed, ts.GetDraw3Stats().gameWon, ts.GetDraw3Stats().bestScore));

        // ResetData zeroes gamePlayed, but historyPlayed keeps both earlier games: 1 + 1 = 2.
        ts.ResetData();                                     // the history count survives a reset
        Assert.Equal((0, 2), (ts.GetTotalStats().gamePlayed, ts.GetTotalStats().historyPlayed));
    }

    [Fact]
    public void TotalStatsCombinesBothModes()
    {
        TotalStats ts = Singleton<TotalStats>.Instance;
        ts.draw1ModelStats = new TotalStats.Stats { gamePlayed = 5, gameWon = 2, winningStreak = 1, bestMoves = 90, bestScore = 300, bestTime = 0, cumulativeScore = 700 };
        ts.draw3ModelStats = new TotalStats.Stats { gamePlayed = 2, gameWon = 1, winningStreak = 3, bestMoves = 0, bestScore = 500, bestTime = 120, cumulativeScore = 500 };
        // Counts add up (5 + 2 played, 2 + 1 won, 700 + 500 cumulative). The streak and best score
        // take the larger value (3, 500). Draw-3's bestMoves and draw-1's bestTime are 0, so the
        // other mode's 90 and 120 are used as they are.
        TotalStats.Stats t = ts.GetTotalStats();            // a 0 best means none: the other mode's counts
        Assert.Equal((7, 3, 3, 90, 500, 120, 1200), (t.gamePlayed, t.gameWon, t.winningStreak, t.bestMoves, t.bestScore, t.bestTime, t.cumulativeScore));
        ts.draw1ModelStats.bestTime = 200;
        ts.draw3ModelStats.bestMoves = 70;
        // With both modes set, the smaller is kept: min(90, 70) = 70 moves and min(200, 120) = 120
        // s.
        t = ts.GetTotalStats();                             // both set: the smaller
        Assert.Equal((70, 120), (t.bestMoves, t.bestTime));
        ts.draw1ModelStats = new TotalStats.Stats();
        ts.draw3ModelStats = new TotalStats.Stats();
        // With no best in either mode the total stays 0, which BestTime shows as "--:--".
        t = ts.GetTotalStats();
        Assert.Equal((0, 0), (t.bestMoves, t.bestTime));
    }

    [Fact]
    public void WinPercentageAndBestTimeText()
    {
        var s = new TotalStats.Stats { gamePlayed = 6, gameWon = 1, bestTime = 3725 };
        // 1 of 6 is 16.666...%, shown with two decimals as "16.67%". 3725 s uses the same h:mm:ss
        // layout as Stats.time.
        Assert.Equal("16.67%", s.WinPercentage());
        Assert.Equal("01:02:05", s.BestTime());
        // A whole-number percentage like 0 is shown without decimals. A bestTime of 0 shows
        // placeholders instead of "00:00".
        Assert.Equal("0%", new TotalStats.Stats { gamePlayed = 4 }.WinPercentage());
        Assert.Equal("--:--", new TotalStats.Stats().BestTime());
    }

    /*************************** ScoreStats ***************************/

    [Fact]
    public void TodaysScoresSortedAndDaysBestOnlyRaisedByHigher()
    {
        ScoreStats ss = Singleton<ScoreStats>.Instance;
        // With no saved table, seven entries are made, running from today to six days ahead.
        Assert.Equal(7, ss.Get7DaysStatus().Count);
        Assert.Equal(Today(), ss.Get7DaysStatus()[0].date);
        Assert.Equal(Today(6), ss.Get7DaysStatus()[6].date);
        ss.SetTodayScore(100, 50, 60);
        ss.SetTodayScore(300, 40, 70);
        // 200 is below the day's best of 300, so GetTodayHighScore keeps 300, though the entry is
        // still listed.
        ss.SetTodayScore(200, 30, 80);                      // lower than the day's best
        Assert.Equal(300, ss.GetTodayHighScore().score);
        // An entry dated long ago is put straight into the list to show that GetTodayTopScore
        // filters by today's date. It then sorts descending: 300, 200, 100.
        ss.scoreDataList.Add(new ScoreData { date = "2000-1-1", score = 999 });
        Assert.Equal(new[] { 300, 200, 100 }, ss.GetTodayTopScore().Select(d => d.score));

        Restart();                                          // a table with today in it is kept
        ss = Singleton<ScoreStats>.Instance;
        Assert.Equal(300, ss.GetTodayHighScore().score);
        // Three entries come back, not four: the 2000-1-1 entry added straight to the list did not
        // reach the file.
        Assert.Equal(3, ss.scoreDataList.Count);
    }

    [Theory]
    [InlineData(new[] { -1, 0 }, new[] { 80, 50 }, false)]             // earlier days all scored: kept
    [InlineData(new[] { -1, 0 }, new[] { 0, 50 }, true)]               // an earlier day without a score
    [InlineData(new[] { -3, -2, -1 }, new[] { 10, 10, 10 }, true)]     // stale: today is not in it
    public void SevenDayTableResetsUnlessItRunsUnbrokenToToday(int[] days, int[] scores, bool reset)
    {
        // Both tables are written before the first Instance call, so ScoreStats meets them while
        // loading. The two arrays pair up by position: the day offset from today, and that day's
        // score.
        var table = days.Select((d, i) => new ScoreData { date = Today(d), score = scores[i] });
        PlayerPrefs.SetString("day7Status", JsonConvert.SerializeObject(table));
        PlayerPrefs.SetString("scoreDataList", JsonConvert.SerializeObject(new[] { new ScoreData { date = Today(), score = 50 } }));
        ScoreStats ss = Singleton<ScoreStats>.Instance;
        if (reset)
        {
            // On a reset the table is rebuilt as today plus six days ahead, all scored 0. Today's
            // score list is also emptied and saved back as "[]".
            Assert.Equal(Enumerable.Range(0, 7).Select(d => Today(d)), ss.Get7DaysStatus().Select(d => d.date));
            Assert.All(ss.Get7DaysStatus(), d => Assert.Equal(0, d.score));
            Assert.Empty(ss.scoreDataList);
            Assert.Equal("[]", PlayerPrefs.GetString("scoreDataList"));
        }
        else
        {
            // A kept table keeps its own length of two rather than being padded to seven.
            Assert.Equal(days.Length, ss.Get7DaysStatus().Count);
            Assert.Single(ss.scoreDataList);
        }
    }

    /*************************** DataDaily ***************************/

    [Fact]
    public void DailyDataMarksSolvedDaysAndCountsCrownsOnce()
    {
        DataDaily daily = Singleton<DataDaily>.Instance;
        // Asking about an unsolved day returns -1 and writes the month's entry under "2024_2". It
        // always holds 31 slots, even for a 29-day February.
        Assert.Equal(-1, daily.GetIndex(2024, 2, 10));
        Assert.Equal(Enumerable.Repeat(-1, 31), JsonConvert.DeserializeObject<List<int>>(PlayerPrefs.GetString("2024_2")));
        Assert.False(daily.Solved(2024, 2, 10));

        daily.SetTodayIndex(2024, 2, 10, 2);
        // Solving a day that is already solved only replaces its level index; the crown count does
        // not rise again.
        daily.SetTodayIndex(2024, 2, 10, 1);                // the same day again: no new crown
        // Level index 0 is a real level, so this day counts as solved. The count reaches 2: one
        // crown for the 10th and one for the 29th.
        daily.SetTodayIndex(2024, 2, 29, 0);                // level index 0 still counts as solved
        Assert.Equal(2, daily.allTimeCrown);

        Restart();
        daily = Singleton<DataDaily>.Instance;
        Assert.Equal(2, daily.allTimeCrown);
        Assert.True(daily.Solved(2024, 2, 10));
        // The stored index is the last one written, 1, not the first, 2.
        Assert.Equal(1, daily.GetIndex(2024, 2, 10));
        // February has two solved days. March was never touched and reports 0.
        Assert.Equal(2, daily.GetCompleteCount(2024, 2));
        Assert.Equal(0, daily.GetCompleteCount(2024, 3));
    }

    /*************************** GameSetting ***************************/

    [Fact]
    public void SettingsDefaultsOnFirstLaunch()
    {
        GameSetting s = Singleton<GameSetting>.Instance;
        // With no saved file every setting takes its default. For example, style starts at 0 and
        // newCardbackNotice at 1.
        Assert.Equal((1, 1, 1, 1, 1, 0, 1), (s.hint, s.sound, s.music, s.cardMode, s.notify, s.style, s.newCardbackNotice));
        Assert.Equal(("BG01", "Card-Back-BG-01", UIRateBox.RATE_NOTICE_1, ""), (s.backdrop, s.cardback, s.rateNotice, s.lastDailyNotice));
    }

    [Fact]
    public void SettingsSavedAreLoadedIntoTheSameFields()
    {
        GameSetting s = Singleton<GameSetting>.Instance;
        s.hint = 0; s.sound = 0; s.music = 1; s.cardMode = 3; s.style = 5;
        s.backdrop = "BG03"; s.cardback = "Card-Back-BG-04"; s.language = "French"; s.lastDailyNotice = "2024-2-10";
        // Save writes every field, so after the reload each one, language included, comes back
        // with the value set here.
        s.Save();
        Restart();
        s = Singleton<GameSetting>.Instance;
        Assert.Equal((0, 0, 1, 3, 5), (s.hint, s.sound, s.music, s.cardMode, s.style));
        Assert.Equal(("BG03", "Card-Back-BG-04", "French", "2024-2-10"), (s.backdrop, s.cardback, s.language, s.lastDailyNotice));
    }

    /*************************** the debug deal ***************************/

    [Fact]
    public void SolvableRoundSplitsPilesSkipsBlanksAndTranslatesSuits()
    {
        // '|' separates piles, so the four parts give four piles. The blank part between two bars
        // and the empty part after the last bar both become empty piles, and the double space does
        // not make a phantom card. Each card is suit-rank, and the expected list pairs suit
        // numbers 3, 0, 2, 1 with Diamonds, Spades, Clubs and Hearts.
        var round = new CardSolvableRound("3-1  0-12 | |2-13 1-7|");
        Assert.Equal(new[] { 2, 0, 2, 0 }, round.cardList.Select(p => p.Count));
        var cards = round.cardList.SelectMany(p => p).Select(c => (c.suit, c.rank));
        Assert.Equal(new[] { (CardBase.Suit.Diamonds, 1), (CardBase.Suit.Spades, 12), (CardBase.Suit.Clubs, 13), (CardBase.Suit.Hearts, 7) }, cards);
    }

    /*************************** the saved game ***************************/

    [Fact]
    public void SlotJsonKeepsOrderAndFace()
    {
        using (Game g = new Game())
        {
            // Every card in play is gathered so FromJsonString can find the saved cards among
            // them.
            List<CardBase> deck = g.gc.allCardSlot.SelectMany(s => s.cardStack).ToList();
            string json = g.gc.cardAnchorList[3].ToJsonString();    // 10S QD 9S KH, KH face up
            // All cards are turned face up first, so the face-down state asserted below must come
            // from the JSON.
            foreach (CardBase c in deck) c.Flip(true);
            CardAnchor column1 = g.gc.cardAnchorList[0];
            column1.Clear();
            // Restoring into a different, emptied column proves that the JSON carries which cards
            // and in what order, not which column they came from.
            column1.FromJsonString(json, deck);
            Assert.Equal(new[] { "10S", "QD", "9S", "KH" }, column1.cardStack.Select(c => c.name));
            Assert.Equal(new[] { false, false, false, true }, column1.cardStack.Select(c => c.flip));
            // Each restored card's slot must point to its new column, not the one it was saved
            // from.
            Assert.All(column1.cardStack, c => Assert.Same(column1, c.slot));
        }
    }

    [Fact]
    public void SavedGameRestoresPilesHistoryAndStats()
    {
        string path, piles;
        using (Game g = new Game())
        {
            g.Run("click 3D");                              // 3D onto 4S, 2H turns up: +5
            path = g.prefs;
            // Only the pile listing before "score" is kept to compare with the resumed game.
            piles = g.Show().Split("score")[0];
        }
        // Passing the first game's prefs path makes the second game load that save as a relaunch
        // would.
        using (Game g = new Game(prefs: path))
        {
            Assert.Equal(piles, g.Show().Split("score")[0]);
            Move move = Singleton<MoveHistory>.Instance.Get().Single();
            // The single recorded move runs from slot 17 to slot 18, one card, with the flip flag
            // set because a face-down card was uncovered.
            Assert.Equal((17, 18, 1, true), (move.from, move.to, move.count, move.flip));
            Assert.Equal((5, 1), (Stats.Instance.score, Stats.Instance.moves));
            g.Run("click uiUndoBtn");
            // Undo puts 3D back on column6 and turns 2H face down again, so five hidden cards sit
            // under it.
            Assert.Contains("column6: ## ## ## ## ## 3D", g.Show());
            Assert.DoesNotContain("[error]", g.Output);
            Assert.False(g.gc.gameInit);
        }
        // The first game's saved file is removed here at the end.
        File.Delete(path);
    }
}
