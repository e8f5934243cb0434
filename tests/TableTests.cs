// The main scene's table: deal, stock, tap, drag, undo, hint, rescue,
// labels, win, restart, save/resume and landscape; then faults in the branches they rest on.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class TableTests
{
    /// <summary>
    /// Returns the CardBase on the scene object with that name, so a test can reach one card
    /// wherever it lies.
    /// </summary>
    static CardBase Card(string name)
    {
        return Driver.Find(name).GetComponent<CardBase>();
    }

    // A pile as `show` prints it (the current layout's piles).
    static string Pile(Game g, string pile)
    {
        // Takes the first line of Show that starts with the pile name plus a colon, then drops the
        // name, the colon and the spaces. An empty pile comes back as "", which the waste checks
        // rely on. First throws if no line matches.
        return g.Show().Split('\n').First(l => l.StartsWith(pile + ":")).Substring(pile.Length + 1).Trim();
    }

    /// <summary>
    /// A card whose flip is false is face down and gets a "#" prefix. The names follow cardStack
    /// order, the same bottom-to-top order that Lay uses.
    /// </summary>
    static string Names(CardSlot slot)
    {
        return string.Join(" ", slot.cardStack.Select(c => (c.flip ? "" : "#") + c.name));
    }

    /// <summary>
    /// Only the names in stack order, with no face marks, for checks where just the sequence
    /// matters, such as stock and waste after an undo.
    /// </summary>
    static string Order(CardSlot slot)
    {
        return string.Join(" ", slot.cardStack.Select(c => c.name));
    }

    // Every slot of both layouts, face-down cards marked "#", and the score.
    static string State(Game g)
    {
        // The "|" separators keep slot boundaries, so two equal State strings mean every card sits
        // in the same slot, in the same order and face, with the same score.
        return string.Join("|", g.gc.allCardSlot.Select(Names)) + " score " + g.gc.uiScore.text;
    }

    static int CardObjects()
    {
        // A normal table holds 52 card objects. A showing hint adds a 53rd, its duplicate.
        return Engine.objects.Count(o => o.GetComponent<CardBase>() != null);
    }

    // Lays cards out through the slots' own code: "slotIndex card card ..." bottom to top,
    // "#" marks a face-down card; every other slot is emptied.
    static void Lay(Game g, params string[] piles)
    {
        // Every slot is cleared first, so afterwards only the listed piles hold cards.
        foreach (CardSlot slot in g.gc.allCardSlot) slot.Clear();
        foreach (string pile in piles)
        {
            // w[0] is the slot index and the rest are card names, bottom first.
            string[] w = pile.Split(' ');
            List<CardBase> cards = new List<CardBase>();
            foreach (string n in w.Skip(1))
            {
                CardBase c = Card(n.TrimStart('#'));
                // clickable copies the face, so a card laid face down cannot be tapped or dragged
                // until it is turned up.
                c.Flip(!n.StartsWith("#"));
                c.clickable = c.flip;
                cards.Add(c);
            }
            // In these tests, indexes 0–3 take the foundations, 11 the stock, and 12 and 13
            // column1 and column2.
            CardSlot target = g.gc.allCardSlot[int.Parse(w[0])];
            target.AddCards(cards);
            target.SetRefresh();
        }
        // One frame is run so the slots' refresh takes effect before a test reads the table.
        g.driver.Frame();
    }

    static string Suit(string suit, int count)
    {
        // Takes the first count ranks from the ace up. For example, Suit("D", 12) gives "AD 2D …
        // QD" and leaves KD out for column1.
        string[] ranks = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };
        return string.Join(" ", ranks.Take(count).Select(r => r + suit));
    }

    // 51 cards on the foundations, KD alone in column1, 51 moves and 120 s on the game's clock;
    // then KD is tapped home. Score: 500 + 10 + (300/120)*80 + (52/52)*300 = 970.
    static void WinningMove(Game g)
    {
        // 13 + 13 + 13 + 12 = 51 cards on slots 0–3, with KD as the only card left to play.
        Lay(g, "0 " + Suit("S", 13), "1 " + Suit("H", 13), "2 " + Suit("C", 13), "3 " + Suit("D", 12), "12 KD");
        // Fixing score, moves and clock here makes the win screen's numbers predictable once the
        // tap on KD adds its move.
        Stats.Instance.FromJsonString("{\"score\":500,\"moves\":51,\"timeElapse\":120}");
        g.Run("click KD");
    }

    /*************************** what the table does ***************************/

    [Fact]
    public void NewDealAtLaunch_FromGameMenu_AndFromScoreBoard()
    {
        using (Game g = new Game())
        {
            // The default Game uses the debug deal: 2D alone in column1, and 4S over six face-down
            // cards in column7. The stock holds 52 − (1+2+…+7) = 24.
            Assert.Equal("2D", Pile(g, "column1"));
            Assert.Equal("## ## ## ## ## ## 4S", Pile(g, "column7"));
            Assert.Equal(24, g.gc.cardDeck.Count());

            // Tapping 3D starts the game, so the new deal abandons it. The two-second wait lets
            // the deal finish before the piles are read.
            g.Run("click 3D", "click uiGameBtn", "click uiGameTipBox/uiNewGameBtn", "wait 2");
            Assert.Equal("## ## ## ## ## 3D", Pile(g, "column6"));
            Assert.Equal("0", g.gc.uiMoves.text);
            Assert.False(g.gc.uiGameTipBox.IsShowing());
            Assert.Contains("[ad] interstitial AdsNum/TipBox_new", g.Output);
            // the game left unfinished counts as lost
            TotalStats.Stats draw1 = Singleton<TotalStats>.Instance.GetDraw1Stats();
            Assert.Equal(1, draw1.gamePlayed);
            Assert.Equal(0, draw1.gameWon);

            // A stock click starts another game. The score board then hides the table until a new
            // deal is chosen from uiDaily2.
            g.Run("click stock", "click uiGameBtn", "click uiScoreBtn");
            Assert.False(g.gc.tableRoot.activeSelf);
            g.Run("click uiDaily2/uiNewGameBtn", "wait 2");
            Assert.True(g.gc.tableRoot.activeSelf);
            Assert.Equal("", Pile(g, "waste"));
            Assert.Equal(24, g.gc.cardDeck.Count());
            // The interstitial tag names where the new deal came from: TipBox_new from the game
            // menu and NewGame_2 from the score board.
            Assert.Contains("[ad] interstitial AdsNum/NewGame_2", g.Output);
            Assert.DoesNotContain("[error]", g.Output);
        }
    }

    [Fact]
    public void StockDrawsOneOrThreeByDrawMode_EmptyStockTurnsWasteBack()
    {
        using (Game g = new Game())
        {
            // Index 0 is the first card drawn; the waste checks below compare against this order.
            List<string> stock = g.gc.cardDeck.cardStack.Select(c => c.name).ToList();
            g.Run("click stock");
            Assert.Equal(stock[0], Pile(g, "waste"));
            Assert.Contains("[sound] draw_card1-wav", g.Output);

            // The draw mode is read on every click, so switching to three needs no new deal.
            Singleton<GameSetting>.Instance.cardMode = 3;
            g.Run("click stock");
            // One card drawn earlier plus three now gives a waste of 4 and a stock of 24 − 4 = 20.
            Assert.Equal(string.Join(" ", stock.Take(4)), Pile(g, "waste"));
            Assert.Equal(20, g.gc.cardDeck.Count());
            Assert.Contains("[sound] draw_card3-wav", g.Output);

            while (g.gc.cardDeck.Count() > 0) g.Run("click stock");
            // A click on the empty stock turns the whole waste back in the order it was first
            // dealt, not just its count.
            g.Run("click stock");
            Assert.Equal("", Pile(g, "waste"));
            Assert.Equal(Stats.Instance.moves.ToString(), g.gc.uiMoves.text);
            Assert.Equal(stock, g.gc.cardDeck.cardStack.Select(c => c.name).ToList());
            g.Run("click stock");
            // After the turn-back, a draw of three again takes the first three cards of the
            // original order.
            Assert.Equal(string.Join(" ", stock.Take(3)), Pile(g, "waste"));
        }
    }

    [Fact]
    public void TapMovesCardWhereItFits_ElseShakesWithErrorSound()
    {
        using (Game g = new Game())
        {
            // 3D goes onto 4S in column7, and 2H turns up as column6's new top.
            g.Run("click 3D");
            Assert.Equal("## ## ## ## ## ## 4S 3D", Pile(g, "column7"));
            Assert.Equal("## ## ## ## 2H", Pile(g, "column6"));
            Assert.Contains("[sound] place_card-wav", g.Output);

            CardBase card = Card("2D");
            // The click runs through Execute so the shake is checked at once. Wait(0.5f) then lets
            // it end with the card idle.
            g.driver.Execute("click 2D");
            Assert.True(card.ani.IsPlaying("AM_Card_Shake"));
            Assert.Contains("[sound] card_error-wav", g.Output);
            g.driver.Wait(0.5f);
            Assert.False(card.ani.IsPlaying("AM_Card_Shake"));
            Assert.Equal(CardBase.State.ide, card.state);
            Assert.Equal("2D", Pile(g, "column1"));
            // A refused tap is no move: the count stays at 1, from the 3D move.
            Assert.Equal("1", g.gc.uiMoves.text);
        }
    }

    [Fact]
    public void DragOntoPile_RefusedDropSpringsBack()
    {
        using (Game g = new Game())
        {
            // only the waste's top card drags
            g.Run("click stock", "click stock", "click stock", "drag 3H column7");
            Assert.Equal("JH 3H AD", Pile(g, "waste"));
            g.Run("drag 3D column7");
            Assert.Equal("## ## ## ## ## ## 4S 3D", Pile(g, "column7"));
            Assert.Equal("## ## ## ## 2H", Pile(g, "column6"));

            Vector3 home = Card("2D").GetPosition();
            // 2D cannot go on 7C, so it returns to the exact position it was dragged from.
            g.Run("drag 2D column2");
            Assert.Equal("2D", Pile(g, "column1"));
            Assert.Equal("## 7C", Pile(g, "column2"));
            Assert.Equal(home, Card("2D").GetPosition());
            // Four moves means three draws plus 3D; refused drags are not counted. The score is 3
            // × 5 for the draws plus 5 for 2H.
            Assert.Equal("4", g.gc.uiMoves.text);
            // turning 2H over scores as it does for a tap (+5)
            Assert.Equal("20", g.gc.uiScore.text);
        }
    }

    [Fact]
    public void UndoPutsCardsAndScoreBack()
    {
        using (Game g = new Game())
        {
            // Two undos take back the stock draw and then the 3D move. 2H must go face down again
            // for State to match.
            string start = State(g);
            g.Run("click 3D", "click stock");
            Assert.Equal("10", g.gc.uiScore.text);
            g.Run("click uiUndoBtn", "click uiUndoBtn");
            Assert.Equal(start, State(g));
            Assert.Equal("## ## ## ## ## 3D", Pile(g, "column6"));
            Assert.Equal(0, Singleton<MoveHistory>.Instance.Count());
        }
    }

    [Fact]
    public void HintMovesDuplicateUnderUIHint_ThenRemovesIt()
    {
        using (Game g = new Game())
        {
            string start = State(g);
            // The first free position on anchor 6 (column7) is where the hint's duplicate of 3D is
            // expected to land. It is taken before the hint starts.
            Vector3 target = g.gc.cardAnchorList[6].GetEmptyPosition(1)[0];
            g.Run("click uiHintBtn");
            Assert.True(g.gc.uiHint.IsShowing());
            Assert.Equal(53, CardObjects());
            // The duplicate is told apart from the real 3D by its name, while its suit and rank
            // match.
            CardBase copy = Engine.objects.Select(o => o.GetComponent<CardBase>())
                .First(c => c != null && c.name != "3D" && c.suit == CardBase.Suit.Diamonds && c.rank == 3);
            // Table input stays blocked while the hint plays.
            Assert.False(g.gc.Clickable());

            bool reached = false;
            Stopwatch clock = Stopwatch.StartNew();
            // Frames run for up to four seconds of wall-clock time. reached latches, because the
            // copy and uiHint sit on the target only for some frames, and a destroyed copy must
            // not count.
            while (g.gc.uiHint.IsShowing() && clock.ElapsedMilliseconds < 4000)
            {
                g.driver.Frame();
                reached |= !copy.destroyed && copy.GetPosition() == target && g.gc.uiHint.transform.localPosition == target;
            }
            Assert.True(reached);
            Assert.False(g.gc.uiHint.IsShowing());
            // The copy's removal shows in the object count only after one more frame.
            g.driver.Frame();
            Assert.Equal(52, CardObjects());
            Assert.Equal(start, State(g));
            Assert.True(g.gc.Clickable());
        }
    }

    [Fact]
    public void VideoButtonPromptsVideo_ThenRescueMovesACardHome()
    {
        using (Game g = new Game())
        {
            // With no help in stock, the button opens the adsVideo prompt. okBtn plays a rewarded
            // video and grants one help.
            g.Run("click video_bang");
            Assert.Contains("[adsVideo]", g.Show());
            g.Run("click adsVideo/okBtn");
            Assert.DoesNotContain("[adsVideo]", g.Show());
            Assert.Contains("[ad] rewarded video", g.Output);
            Assert.Equal(1, Singleton<AdSdk>.Instance.helpCount);

            // AS lies face down in column5; the rescue takes it to a foundation
            g.Run("click video_bang");
            Assert.Equal("AS", Pile(g, "foundation1"));
            Assert.Equal("## ## ## 9D", Pile(g, "column5"));
            Assert.Equal(0, Singleton<AdSdk>.Instance.helpCount);
            Assert.Equal("0", g.gc.uiBottom.video_lable.text);
            Assert.Equal("10", g.gc.uiScore.text);
            // 2D uncovers no card: +10 for the foundation alone
            g.Run("click video_bang", "click adsVideo/okBtn", "click stock", "click stock", "click stock", "click AD", "click video_bang");
            // Score: 10, plus 3 × 5 for the draws, plus 10 for AD to a foundation, plus 10 for 2D
            // = 45.
            Assert.Equal("45", g.gc.uiScore.text);
            Assert.DoesNotContain("[error]", g.Output);
        }
    }

    [Fact]
    public void ScoreMovesAndTimeLabels()
    {
        using (Game g = new Game())
        {
            // More than a second passes with no move, and the clock still reads zero.
            Thread.Sleep(1100);
            g.driver.Frame();
            Assert.Equal("00:00", g.gc.uiTime.text);   // the clock waits for the first move
            g.Run("click 3D");
            Assert.Equal("5", g.gc.uiScore.text);
            Assert.Equal("1", g.gc.uiMoves.text);
            g.Run("click stock");
            Assert.Equal("10", g.gc.uiScore.text);
            Assert.Equal("2", g.gc.uiMoves.text);
            Thread.Sleep(1100);
            g.driver.Frame();
            // The range allows for frame timing around the second sleep.
            Assert.Matches("^00:0[1-3]$", g.gc.uiTime.text);
        }
    }

    [Fact]
    public void WinShowsScreen_RecordsStats_AndCrownOnConfirm()
    {
        using (Game g = new Game())
        {
            WinningMove(g);
            // The numbers follow WinningMove: 51 moves plus KD make 52, and 120 s shows as 02:00.
            Assert.True(g.gc.isWin);
            UIGameWin win = g.gc.uiGameWin;
            Assert.True(win.IsShowing());
            Assert.Equal("970", win.uiScore.text);
            Assert.Equal("52", win.uiMoves.text);
            Assert.Equal("02:00", win.uiTime.text);
            TotalStats.Stats draw1 = Singleton<TotalStats>.Instance.GetDraw1Stats();
            Assert.Equal(1, draw1.gameWon);
            Assert.Equal(970, draw1.bestScore);
            Assert.Equal(970, Singleton<ScoreStats>.Instance.GetTodayTopScore()[0].score);
            // A won game leaves GameInfo saved as "", so nothing is left to resume.
            Assert.Equal("", Singleton<GameSaveData>.Instance.Load("GameInfo"));

            g.Run("wait 1", "click uiGameWin/uiConformBtn", "wait 2");
            Assert.False(win.IsShowing());
            Assert.True(g.gc.uiDaily3.IsShowing());
            Assert.DoesNotContain("[error]", g.Output);
        }
    }

    [Fact]
    public void WinScreenNewGame_DealsAgain()
    {
        using (Game g = new Game())
        {
            WinningMove(g);
            g.Run("wait 1", "click uiGameWin/uiNewGameBtn", "wait 2");
            Assert.False(g.gc.uiGameWin.IsShowing());
            Assert.False(g.gc.isWin);
            Assert.Equal("## ## ## ## ## ## 4S", Pile(g, "column7"));
            Assert.Equal(24, g.gc.cardDeck.Count());
            Assert.Contains("[ad] interstitial AdsNum/NewGame_1", g.Output);
            // gamePlayed stays 1: the won game counts once, and dealing again from the win screen
            // adds no played game.
            Assert.Equal(1, Singleton<TotalStats>.Instance.GetDraw1Stats().gamePlayed);
        }
    }

    [Fact]
    public void RestartDealsTheSameDealAgain()
    {
        // The deal is random here, so restart must reproduce it card for card, faces included.
        using (Game g = new Game(debugDeal: false))
        {
            string deal = State(g);
            g.Run("click uiGameBtn");
            Assert.Contains("[uiRestartBtn off]", g.Show());   // nothing to restart yet
            // Cancel closes the box, and two draws give a game worth restarting.
            g.Run("click uiGameTipBox/uiCancelBtn", "click stock", "click stock", "click uiGameBtn",
                "click uiGameTipBox/uiRestartBtn", "wait 2");
            Assert.Equal(deal, State(g));
            Assert.Equal("0", g.gc.uiMoves.text);
        }
    }

    [Fact]
    public void UnfinishedGameIsSavedAndResumed()
    {
        // path and before live outside the first using block, so the second Game can load the same
        // prefs and be compared.
        string path, before;
        using (Game g = new Game())
        {
            g.Run("click uiLaterBtn", "click 3D");
            // The sleep makes the clock nonzero before the last move, so the saved time can be
            // checked.
            Thread.Sleep(1100);
            g.Run("click stock");
            before = State(g) + " moves " + g.gc.uiMoves.text;
            path = g.prefs;
        }
        using (Game g = new Game(prefs: path))
        {
            Assert.Equal(before, State(g) + " moves " + g.gc.uiMoves.text);
            Assert.NotEqual("00:00", g.gc.uiTime.text);     // the clock played so far is saved
            // Move history survives the resume: two undos bring back the full stock and 3D in
            // column6.
            g.Run("click uiUndoBtn", "click uiUndoBtn");
            Assert.Equal(24, g.gc.cardDeck.Count());
            Assert.Equal("## ## ## ## ## 3D", Pile(g, "column6"));
            Assert.DoesNotContain("[error]", g.Output);
        }
    }

    [Fact]
    public void LandscapeTakesThePiles_PlaysThere_UndoMapsSlots()
    {
        using (Game g = new Game())
        {
            g.Run("click stock");
            string drawn = g.gc.cardDraw.GetTopCard().name;
            // Rotating moves every card into the _row slots: 24 − 1 = 23 in the stock, and the
            // portrait stock and waste are both empty.
            g.Run("orientation landscape");
            Assert.StartsWith("table: landscape", g.Show());
            Assert.Equal(drawn, Pile(g, "waste"));
            Assert.Equal(23, g.gc.cardDeck_row.Count());
            Assert.Equal(0, g.gc.cardDeck.Count() + g.gc.cardDraw.Count());

            g.Run("click stock", "click 3D");
            Assert.Equal(2, g.gc.cardDraw_row.Count());
            Assert.Equal("## ## ## ## ## ## 4S 3D", Pile(g, "column7"));

            // Three undos take back 3D, the landscape draw and the draw made in portrait. The last
            // one must map its portrait slots onto the landscape ones.
            g.Run("click uiUndoBtn", "click uiUndoBtn", "click uiUndoBtn");
            Assert.Equal("", Pile(g, "waste"));
            Assert.Equal(24, g.gc.cardDeck_row.Count());
            Assert.Equal("## ## ## ## ## 3D", Pile(g, "column6"));

            g.Run("orientation portrait");
            Assert.StartsWith("table: portrait", g.Show());
            // Turning back to portrait returns the cards to the portrait slots.
            Assert.Equal(24, g.gc.cardDeck.Count());
            Assert.DoesNotContain("[error]", g.Output);
        }
    }

    /*************************** branches it rests on ***************************/

    [Fact]
    public void Undo_OfDrawOfThreeAndOfRecycle_RestoresOrder()
    {
        using (Game g = new Game())
        {
            Singleton<GameSetting>.Instance.cardMode = 3;
            string stock = Order(g.gc.cardDeck);
            // Undoing a draw of three puts the three cards back in their original stock order and
            // empties the waste.
            g.Run("click stock", "click uiUndoBtn");
            Assert.Equal(stock, Order(g.gc.cardDeck));
            Assert.Equal(0, g.gc.cardDraw.Count());

            while (g.gc.cardDeck.Count() > 0) g.Run("click stock");
            string waste = Order(g.gc.cardDraw);
            // The turn-back is recorded as a move into slot 11, and undoing it restores the waste
            // in its earlier order.
            g.Run("click stock");
            Assert.Equal(11, Singleton<MoveHistory>.Instance.Get().Last().to);   // this layout's stock
            g.Run("click uiUndoBtn");
            Assert.Equal(waste, Order(g.gc.cardDraw));
            Assert.Equal(0, g.gc.cardDeck.Count());
            Assert.DoesNotContain("[error]", g.Output);
        }
    }

    [Fact]
    public void Drag_RunOfSeveralCards_MovesTogether_FlipsBelow_AndUndoes()
    {
        using (Game g = new Game())
        {
            // The layout is AD alone in the stock, 7H 6C over a face-down 8S in column1, and 8C
            // over a face-down 2D in column2.
            Lay(g, "11 AD", "12 #8S 7H 6C", "13 #2D 8C");
            string start = State(g);
            // Dragging 7H carries 6C with it onto 8C, and 8S turns up. The undo puts 8S face down
            // again.
            g.Run("drag 7H column2");
            Assert.Equal("## 8C 7H 6C", Pile(g, "column2"));
            Assert.Equal("8S", Pile(g, "column1"));
            g.Run("click uiUndoBtn");
            Assert.Equal(start, State(g));
        }
    }

    [Fact]
    public void Hint_OffDoesNothing_WithNoMoveBlinksOnStock()
    {
        using (Game g = new Game())
        {
            // With hint set to 0, the button shows nothing and makes no duplicate.
            Singleton<GameSetting>.Instance.hint = 0;
            g.Run("click uiHintBtn");
            Assert.False(g.gc.uiHint.IsShowing());
            Assert.Equal(52, CardObjects());

            Singleton<GameSetting>.Instance.hint = 1;
            // Once 3D has moved, no card can move, so the hint blinks over the stock without a
            // duplicate card.
            g.Run("click 3D", "click uiHintBtn");   // no card can move now
            Assert.True(g.gc.uiHint.IsShowing());
            Assert.True(g.gc.uiHint.playAni);
            Assert.Equal(g.gc.cardDeck.transform.localPosition, g.gc.uiHint.transform.localPosition);
            Assert.Equal(52, CardObjects());
        }
    }

    [Fact]
    public void Rescue_OfATopCard_TurnsUpTheCardBelow_WithNoFitKeepsTheHelp()
    {
        using (Game g = new Game())
        {
            // The layout is 2D in the stock, AS over a face-down 5H in column1, and 9C in column2.
            // helpCount is set directly, so no video prompt appears.
            Lay(g, "11 2D", "12 #5H AS", "13 9C");
            Singleton<AdSdk>.Instance.helpCount = 1;
            g.Run("click video_bang");
            Assert.Equal("AS", Pile(g, "foundation1"));
            Assert.Equal("5H", Pile(g, "column1"));

            Singleton<AdSdk>.Instance.helpCount = 1;
            // With AS home and no 2S out, no card fits a foundation. The help is kept and the
            // video panel stays hidden.
            g.Run("click video_bang");   // nothing fits a foundation now
            Assert.Equal(1, Singleton<AdSdk>.Instance.helpCount);
            Assert.False(g.gc.uiBottom.video_panel.activeSelf);
        }
    }
}
