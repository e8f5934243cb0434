/*
 * Runs the main table. Start wires the slots, creates the 52 cards, applies the chosen looks, then
 * either restores the saved game or deals a new one. Every deal goes through DealCardsAni, and
 * Clickable keeps undo, hint and rescue blocked until it finishes, while a win is shown, or while
 * a hint animation plays. The shown layout is switched only after dealing; the stock, waste and
 * foundation contents move between the two layouts, while the seven columns are shared. After each
 * move CheckGamePoint saves the slots, history, stats and deal order, which LoadGame reads back by
 * slot position.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

//文件: GameControl.cs
//功能: 主场景的控制器。发牌、存档、撤销、提示、横竖屏切换以及各个对话框的入口。
//说明: allCardSlot按卡槽编号排列: 0-3竖屏收牌区, 4横屏废牌堆, 5横屏牌堆, 6-9横屏收牌区,
//      10竖屏废牌堆, 11竖屏牌堆, 12-18牌桌七列(横竖屏共用)。
public class GameControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other components can reach the controller from their own Start onward.
    /// </summary>
    public static GameControl gameControl;
    public static string version = "1.0.0";

    public enum GameType { normal, daily }

    //竖屏
    public CardDeck cardDeck;
    public CardDraw cardDraw;
    public List<CardSite> cardSiteList;
    //横屏
    public CardDeck cardDeck_row;
    public CardDraw cardDraw_row;
    public List<CardSite> cardSiteList_row;
    //七列
    public List<CardAnchor> cardAnchorList;
    //按编号排列的所有卡槽
    public List<CardSlot> allCardSlot;

    public DealCardsAni dealCardsAni;
    public GameObject tableRoot;            //牌桌(纸牌和卡槽)
    public GameObject portraitRoot;         //竖屏卡槽
    public GameObject landscapeRoot;        //横屏卡槽
    public UITexture uiTableBackdrop;       //牌桌背景

    public UIBottom uiBottom;
    public UIHint uiHint;
    public UILabel uiScore;
    public UILabel uiMoves;
    public UILabel uiTime;

    public UIDaily uiDaily;
    public UIDaily2 uiDaily2;
    public UIDaily3 uiDaily3;
    public UIDailyNotice uiDailyNotice;
    public UIOption uiOption;
    public UIStatistics uiStatistics;
    public UIGameTipBox uiGameTipBox;
    public UIGameWin uiGameWin;
    public CurAds curAds;

    public GameType gameType;
    public DateTime gameDateTime;
    public bool isWin;
    /// <summary>
    /// True from a deal until the first CheckGamePoint, and false after a load.
    /// </summary>
    public bool gameInit;
    /// <summary>
    /// Set to 2 when escape opens the exit panel.
    /// </summary>
    public int ads_type;

    //52张牌, 按花色和点数排列
    private List<CardBase> deck = new List<CardBase>();
    //本局发牌顺序(deck的序号), 重新开始时用
    private List<int> dealOrder = new List<int>();
    /// <summary>
    /// The layout now shown. It can lag the screen's orientation while cards are being dealt.
    /// </summary>
    private bool layoutPortrait;
    /// <summary>
    /// Non-null only while a hint animation runs, and that blocks Clickable.
    /// </summary>
    private HintMoveCtrl hintMoveCtrl;
    /// <summary>
    /// Duplicates made for the hint animation; StopHint destroys them.
    /// </summary>
    private List<CardBase> hintCards = new List<CardBase>();

    //存档中的牌局信息
    public class GameInfo
    {
        /// <summary>
        /// Serialized with Newtonsoft.Json under the "GameInfo" key. An empty value there means no
        /// game is saved.
        /// </summary>
        public GameType gameType;
        public DateTime gameDateTime;
        public int dailyIndex;
        public List<int> dealOrder;
    }

    void Awake()
    {
        // Assigned in Awake rather than Start, so the static reference exists before any other
        // Start uses it.
        gameControl = this;
    }

    void Start()
    {
        GameSetting setting = Singleton<GameSetting>.Instance;
        if (!string.IsNullOrEmpty(setting.language))
        {
            // The saved language is applied before any card or dialog work, so text is localized
            // from the first frame.
            Localization.language = setting.language;
        }

        layoutPortrait = IsPortrait();
        ShowLayout();
        // Every slot in both layouts gets the back-reference, including the hidden layout's slots.
        foreach (CardSlot slot in allCardSlot)
        {
            slot.SetGameControl(this);
        }

        //生成52张牌, 名字如 "7H", "10S", "KD", "AC"
        string[] rankNames = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };
        string suitNames = "DHSC";
        // A card's deck index is s*13 + r - 1: "7H" has s = 1 and r = 7, giving index 19. Deal
        // orders and saved slots both use these indices.
        for (int s = 0; s < 4; s++)
        {
            for (int r = 1; r <= 13; r++)
            {
                CardBase card = CardBase.Create(tableRoot.transform);
                card.name = rankNames[r - 1] + suitNames[s];
                card.SetCard((CardBase.Suit)s, r, false);
                deck.Add(card);
            }
        }
        // Runs after all 52 cards exist, so every card takes the saved style and back.
        ApplySetting();

        //恢复未完成的牌局
        if (!LoadGame())
        {
            StartNewGame();
        }

        //每天一次的每日挑战提示
        string today = DateTime.Today.ToString("yyyy-M-d");
        // The notice is marked as shown and saved before it appears, so it shows at most once per
        // day even if the game closes right away.
        if (setting.lastDailyNotice != today)
        {
            setting.lastDailyNotice = today;
            setting.Save();
            uiDailyNotice.Show(true, null);
        }
        uiBottom.ShowOptionTips(setting.newCardbackNotice == 1);
    }

    void Update()
    {
        uiTime.text = Stats.Instance.time;

        if (hintMoveCtrl != null)
        {
            // The hint animation is advanced only from here, one call per frame.
            hintMoveCtrl.OnUpdate();
        }

        //横竖屏切换, 发牌结束后才切换
        if (IsPortrait() != layoutPortrait && dealCardsAni.finish)
        {
            SwitchLayout();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnEscapeKeyDown();
        }
    }

    private bool IsPortrait()
    {
        return Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown;
    }

    //当前布局的牌堆、废牌堆、四个收牌区和七列
    private List<CardSlot> CurrentSlots()
    {
        // Always 13 slots in this order: stock, waste, four foundations, seven columns. Positions
        // 0 to 12 are the save keys CardSlot0 to CardSlot12, so a game saved in one layout loads
        // into the other.
        List<CardSlot> slots = new List<CardSlot>();
        slots.Add(layoutPortrait ? cardDeck : cardDeck_row);
        slots.Add(layoutPortrait ? cardDraw : cardDraw_row);
        slots.AddRange(layoutPortrait ? cardSiteList : cardSiteList_row);
        slots.AddRange(cardAnchorList);
        return slots;
    }

    private void ShowLayout()
    {
        portraitRoot.SetActive(layoutPortrait);
        landscapeRoot.SetActive(!layoutPortrait);
    }

    //把牌堆、废牌堆和收牌区的牌交给另一个布局
    private void SwitchLayout()
    {
        List<CardSlot> from = CurrentSlots();
        layoutPortrait = !layoutPortrait;
        ShowLayout();
        List<CardSlot> to = CurrentSlots();
        // Only the first six positions move: stock, waste and the four foundations. Each is
        // serialized, cleared, and rebuilt from deck on the matching slot of the new layout.
        for (int i = 0; i < 6; i++)
        {
            string data = from[i].ToJsonString();
            from[i].Clear();
            to[i].FromJsonString(data, deck);
        }
    }

    //把记录里的卡槽编号换成当前布局的对应卡槽
    private int MapToLayout(int index)
    {
        // Moves are recorded with the slot numbers of the layout in use at the time. In portrait,
        // landscape foundation 7 maps to 1, landscape waste 4 to 10 and stock 5 to 11. Columns 12
        // to 18, and numbers already in the current layout, stay as they are.
        if (layoutPortrait)
        {
            if (index >= 6 && index <= 9) return index - 6;
            if (index == 4) return 10;
            if (index == 5) return 11;
        }
        else
        {
            if (index >= 0 && index <= 3) return index + 6;
            if (index == 10) return 4;
            if (index == 11) return 5;
        }
        return index;
    }

    /***************************发牌*******************************/

    public void StartNewGame(bool showAds = false, int from = 0)
    {
        // Requests that arrive while a deal is running are ignored.
        if (!dealCardsAni.finish)
        {
            return;
        }
        if (showAds)
        {
            Singleton<AdSdk>.Instance.showFullAds("AdsNum", "NewGame_" + from);
        }
        // The abandoned game is recorded before the new type, date and order replace it.
        CountUnfinishedGame();
        gameType = GameType.normal;
        gameDateTime = DateTime.Today;
        //调试牌局的牌堆顺序也固定
        Deal(Shuffle(Singleton<CardDebug>.Instance.isDebugOn ? new System.Random(0) : new System.Random()));
    }

    public void StartDailyGame(DateTime date)
    {
        if (!dealCardsAni.finish)
        {
            return;
        }
        CountUnfinishedGame();
        gameType = GameType.daily;
        gameDateTime = date;
        //同一天同一难度总是同一副牌
        int seed = (date.Year * 10000 + date.Month * 100 + date.Day) * 3 + Singleton<AdSdk>.Instance.daily_index;
        Deal(Shuffle(new System.Random(seed)));
    }

    public void RestartGame()
    {
        // A restart needs a full saved order of 52 indices. The list is copied, so the deal cannot
        // change the stored order.
        if (!dealCardsAni.finish || dealOrder.Count != deck.Count)
        {
            return;
        }
        Deal(new List<int>(dealOrder));
    }

    //未完成的牌局算输
    private void CountUnfinishedGame()
    {
        Stats stats = Stats.Instance;
        // A game counts as lost only if it is not won and at least one move has been made. The
        // stats are paused before they are recorded.
        if (!isWin && Singleton<MoveHistory>.Instance.Count() > 0)
        {
            stats.Pause();
            Singleton<TotalStats>.Instance.SetGameStats(Singleton<GameSetting>.Instance.cardMode, false, stats.score, stats.moves, stats.timeElapse);
        }
    }

    private List<int> Shuffle(System.Random random)
    {
        List<int> order = new List<int>();
        for (int i = 0; i < deck.Count; i++)
        {
            // Inserts each index at a random position among those already placed. This gives every
            // order of the 52 cards equal chance, and the same seed always gives the same order.
            order.Insert(random.Next(order.Count + 1), i);
        }
        return order;
    }

    private void Deal(List<int> order)
    {
        // Ends any hint first, so its duplicate cards are destroyed before the slots are cleared.
        StopHint();
        dealOrder = order;
        isWin = false;
        gameInit = true;
        Stats.Instance.Reset();
        // This also clears the saved game info. Until the first move saves again, quitting leaves
        // LoadGame nothing to restore.
        SetEmptyHistory();
        ShowCards(true);
        ShowFlashing(false);
        ShowGameWin(false);

        foreach (CardSlot slot in allCardSlot)
        {
            slot.Clear();
        }
        List<CardBase> cards = new List<CardBase>();
        foreach (int i in order)
        {
            CardBase card = deck[i];
            card.StopShaking();
            // Every card starts face down and unclickable; DealCardsAni lays them out from the
            // current layout's stock.
            card.Flip(false);
            card.clickable = false;
            cards.Add(card);
        }
        CardSolvableRound round = null;
        if (Singleton<CardDebug>.Instance.isDebugOn)
        {
            // With debugging on, DealCardsAni also receives a prepared round from CardDebug.
            round = Singleton<CardDebug>.Instance.GetDebugCards();
        }
        dealCardsAni.StartDeal(cards, layoutPortrait ? cardDeck : cardDeck_row, cardAnchorList, round);
        ShowPoint();
    }

    /***************************计分与存档*******************************/

    private void ShowPoint()
    {
        uiScore.text = Stats.Instance.score.ToString();
        uiMoves.text = Stats.Instance.moves.ToString();
    }

    //每一步之后: 刷新分数和步数, 保存牌局
    public void CheckGamePoint()
    {
        // Called after each move: clears gameInit, refreshes the labels, and saves the whole game.
        gameInit = false;
        ShowPoint();
        SaveGame();
    }

    public bool CheckGameWin()
    {
        // Only the current layout's foundations are checked; the game is won when all four hold 13
        // cards.
        foreach (CardSite site in layoutPortrait ? cardSiteList : cardSiteList_row)
        {
            if (site.Count() < 13)
            {
                return false;
            }
        }
        isWin = true;
        ShowPoint();
        ShowGameWin(true);
        uiGameWin.SetData();
        return true;
    }

    public void SetEmptyHistory()
    {
        Singleton<MoveHistory>.Instance.Clear();
        // An empty GameInfo is what makes LoadGame report that there is no game to restore.
        Singleton<GameSaveData>.Instance.Save("GameInfo", string.Empty);
    }

    private void SaveGame()
    {
        GameSaveData save = Singleton<GameSaveData>.Instance;
        List<CardSlot> slots = CurrentSlots();
        for (int i = 0; i < slots.Count; i++)
        {
            save.Save("CardSlot" + i, slots[i].ToJsonString());
        }
        save.Save(Singleton<MoveHistory>.Instance.saveDataName, Singleton<MoveHistory>.Instance.ToJsonString());
        save.Save(Stats.Instance.saveDataName, Stats.Instance.ToJsonString());

        GameInfo info = new GameInfo();
        info.gameType = gameType;
        info.gameDateTime = gameDateTime;
        info.dailyIndex = Singleton<AdSdk>.Instance.daily_index;
        // The deal order is saved too, so a restored game can still be restarted from its first
        // deal.
        info.dealOrder = dealOrder;
        save.Save("GameInfo", JsonConvert.SerializeObject(info));
    }

    private bool LoadGame()
    {
        GameSaveData save = Singleton<GameSaveData>.Instance;
        string data = save.Load("GameInfo");
        if (string.IsNullOrEmpty(data))
        {
            return false;
        }
        GameInfo info = JsonConvert.DeserializeObject<GameInfo>(data);
        gameType = info.gameType;
        gameDateTime = info.gameDateTime;
        Singleton<AdSdk>.Instance.daily_index = info.dailyIndex;
        dealOrder = info.dealOrder;

        // Slots are filled by position in the current layout, which may differ from the layout the
        // game was saved in.
        List<CardSlot> slots = CurrentSlots();
        for (int i = 0; i < slots.Count; i++)
        {
            slots[i].FromJsonString(save.Load("CardSlot" + i), deck);
        }
        Singleton<MoveHistory>.Instance.FromJsonString(save.Load(Singleton<MoveHistory>.Instance.saveDataName));
        Stats.Instance.FromJsonString(save.Load(Stats.Instance.saveDataName));
        // A restored game is never treated as won or fresh, even if its foundations are complete.
        isWin = false;
        gameInit = false;
        ShowPoint();
        return true;
    }

    /***************************撤销、提示、救援*******************************/

    public void UndoMove()
    {
        if (!Clickable())
        {
            return;
        }
        Move move = Singleton<MoveHistory>.Instance.Pop();
        if (move == null)
        {
            return;
        }
        // The move's score is taken off first. Its slot numbers are then mapped to the current
        // layout before the target slot undoes it.
        Stats.Instance.MinusScore(move.score);
        move.from = MapToLayout(move.from);
        move.to = MapToLayout(move.to);
        allCardSlot[move.to].ReverseMove(move);
    }

    public void ShowHint()
    {
        // Hints work only when the hint setting is 1.
        if (!Clickable() || Singleton<GameSetting>.Instance.hint != 1)
        {
            return;
        }
        List<CardBase> cards;
        CardSlot target;
        if (FindHint(out cards, out target))
        {
            hintCards.Clear();
            foreach (CardBase card in cards)
            {
                // The animation moves duplicates of the cards, so the real cards stay in place.
                // The hint box takes the size and position of the first card.
                hintCards.Add(card.Duplicate());
            }
            uiHint.Show(true);
            uiHint.SetSize(cards[0].width, cards[0].height);
            uiHint.SetPosition(cards[0].GetPosition());
            hintMoveCtrl = new HintMoveCtrl();
            hintMoveCtrl.sourceSlot = target;
            // Whatever state the animation reports, the hint is stopped and its duplicates are
            // removed.
            hintMoveCtrl.HintMove(hintCards, uiHint.gameObject, (HintMoveCtrl.State state) =>
            {
                StopHint();
            });
        }
        else if ((layoutPortrait ? cardDeck : cardDeck_row).Count() > 0 || (layoutPortrait ? cardDraw : cardDraw_row).Count() > 1)
        {
            //没有可移动的牌, 提示翻牌堆
            CardSlot stock = layoutPortrait ? cardDeck : cardDeck_row;
            uiHint.Show(true);
            uiHint.SetPosition(stock.transform.localPosition);
            uiHint.PlayShiningAni(true);
        }
        else
        {
            Singleton<SoundManager>.Instance.PlaySound("card_error-wav");
        }
    }

    private void StopHint()
    {
        hintMoveCtrl = null;
        foreach (CardBase card in hintCards)
        {
            Destroy(card.gameObject);
        }
        hintCards.Clear();
        uiHint.Show(false);
    }

    //像点击一样找一步有用的移动: 先找能进收牌区的牌, 再找能移到别列的牌
    private bool FindHint(out List<CardBase> cards, out CardSlot target)
    {
        MoveRule rule = Singleton<MoveRule>.Instance;
        CardSlot waste = layoutPortrait ? cardDraw : cardDraw_row;
        List<CardSlot> sources = new List<CardSlot>(cardAnchorList);
        sources.Add(waste);
        target = null;
        // The passes run in order: first a top card that goes to a foundation, then a run of
        // face-up column cards that goes to another column, and last the waste's top card going
        // anywhere.
        foreach (CardSlot slot in sources)
        {
            CardBase top = slot.GetTopCard();
            cards = new List<CardBase> { top };
            if (top != null && TrySmartMove(rule, cards, slot, ref target) && target is CardSite)
            {
                return true;
            }
        }
        foreach (CardAnchor anchor in cardAnchorList)
        {
            cards = anchor.GetFlippedCards();
            //整列都是从K开始的翻开的牌, 移动没有意义
            if (cards.Count == 0 || (cards.Count == anchor.Count() && cards[0].rank == 13))
            {
                continue;
            }
            if (TrySmartMove(rule, cards, anchor, ref target) && target is CardAnchor)
            {
                return true;
            }
        }
        CardBase wasteTop = waste.GetTopCard();
        cards = new List<CardBase> { wasteTop };
        if (wasteTop != null && TrySmartMove(rule, cards, waste, ref target))
        {
            return true;
        }
        cards = null;
        return false;
    }

    /// <summary>
    /// The rule set matches the layout, because slot positions differ between portrait and
    /// landscape.
    /// </summary>
    private bool TrySmartMove(MoveRule rule, List<CardBase> cards, CardSlot source, ref CardSlot target)
    {
        return layoutPortrait ? rule.SmartMove(cards, source, ref target) : rule.SmartMove_row(cards, source, ref target);
    }

    //看视频得到的帮助: 把任意位置上能进收牌区的一张牌移过去
    public void RescueMove()
    {
        AdSdk adSdk = Singleton<AdSdk>.Instance;
        // Each rescue uses up one help; with no help left, or while input is blocked, nothing
        // happens.
        if (adSdk.helpCount <= 0 || !Clickable())
        {
            return;
        }
        MoveRule rule = Singleton<MoveRule>.Instance;
        List<CardSlot> sources = new List<CardSlot>(cardAnchorList);
        sources.Add(layoutPortrait ? cardDraw : cardDraw_row);
        sources.Add(layoutPortrait ? cardDeck : cardDeck_row);
        foreach (CardSlot slot in sources)
        {
            // Every card of each pile is tried, not only the top card, and in pile order: columns,
            // then waste, then stock. Only the first card that can move is moved.
            foreach (CardBase card in slot.cardStack)
            {
                CardSlot target = null;
                if (rule.SmartVideoMove(new List<CardBase> { card }, slot, ref target))
                {
                    adSdk.helpCount--;
                    slot.OnVideoBangSelect(card);
                    return;
                }
            }
        }
    }

    public bool Clickable()
    {
        return dealCardsAni.finish && !isWin && hintMoveCtrl == null;
    }

    /***************************界面*******************************/

    private void OnEscapeKeyDown()
    {
        // The first showing dialog in this list handles escape. After those come the win dialog,
        // the tip box and the ads panel; when nothing is open, escape opens the exit panel.
        UIDialog[] dialogs = { uiOption, uiStatistics, uiDaily2, uiDaily3, uiDaily, uiDailyNotice };
        foreach (UIDialog dialog in dialogs)
        {
            if (dialog.IsShowing())
            {
                dialog.OnEscapeKeyDown();
                return;
            }
        }
        if (uiGameWin.IsShowing())
        {
            uiGameWin.OnEscapeKeyDown();
        }
        else if (uiGameTipBox.IsShowing())
        {
            uiGameTipBox.Show(false);
        }
        else if (curAds.gameObject.activeSelf)
        {
            curAds.gameObject.SetActive(false);
        }
        else
        {
            //退出面板
            ads_type = 2;
            curAds.gameObject.SetActive(true);
            curAds.curPanel.SetActive(false);
            curAds.ExitPanel.SetActive(true);
        }
    }

    public void onGameExit()
    {
        // An unfinished game with at least one move is paused and saved, so the next Start
        // restores it.
        if (!isWin && Singleton<MoveHistory>.Instance.Count() > 0)
        {
            Stats.Instance.Pause();
            SaveGame();
            LocalNotificationManager.SetUnfinishGameNotice();
        }
        if (Singleton<GameSetting>.Instance.notify == 1)
        {
            LocalNotificationManager.SetDailyGameNotice();
        }
        LocalNotificationManager.SetBackToGameNotice();
        Application.Quit();
    }

    public void ShowUIDaily()
    {
        ShowTable(false);
        // The table is hidden while the dialog is open and shown again by the dialog's callback.
        uiDaily.Show(true, () => { ShowTable(true); });
    }

    public void ShowLeaderBoard()
    {
        ShowTable(false);
        uiDaily2.Show(true, () => { ShowTable(true); });
    }

    public void ShowUIDaily7()
    {
        uiDaily3.Show(true, null);
    }

    public void ShowStatistics()
    {
        uiStatistics.Show(true, null);
    }

    public void ShowUIOption()
    {
        GameSetting setting = Singleton<GameSetting>.Instance;
        if (setting.newCardbackNotice == 1)
        {
            // Opening the options clears the new-card-back notice for good.
            setting.newCardbackNotice = 0;
            setting.Save();
        }
        // ApplySetting is handed to the dialog as its callback, so the table takes on the chosen
        // looks.
        uiOption.Show(true, ApplySetting);
    }

    //把牌面、牌背和背景应用到牌桌
    private void ApplySetting()
    {
        GameSetting setting = Singleton<GameSetting>.Instance;
        foreach (CardBase card in deck)
        {
            card.SetStyle(setting.style);
            card.SetCardBack(setting.cardback);
        }
        // The backdrop texture is loaded by name from the backdrop setting.
        uiTableBackdrop.mainTexture = Resources.Load("Textures/UI/BG/" + setting.backdrop) as Texture;
    }

    public void ShowGameTipBox()
    {
        uiGameTipBox.Show(true);
    }

    public void ShowGameWin(bool show)
    {
        // A hide request is passed on only while the win dialog is showing.
        if (show || uiGameWin.IsShowing())
        {
            uiGameWin.Show(show);
        }
    }

    public void ShowTable(bool show)
    {
        tableRoot.SetActive(show);
    }

    public void ShowCards(bool show)
    {
        foreach (CardBase card in deck)
        {
            card.Show(show);
        }
    }

    public void ShowFlashing(bool show)
    {
        uiBottom.ShowFlashing(show);
    }

    //今天的每日挑战还没完成时, 底栏显示提示
    public void ShowDailyBottomTip()
    {
        DateTime today = DateTime.Today;
        uiBottom.ShowDailyTips(!Singleton<DataDaily>.Instance.Solved(today.Year, today.Month, today.Day));
    }

    public void ShowDailyBtnTip(bool show, int index)
    {
        uiBottom.ShowDailyTips(show);
    }

    public void ShowUIDaily30WinCrownAni(DateTime dt, bool topScore)
    {
        ShowTable(false);
        uiDaily.Show(true, null);
        uiDaily.ShowUIDailyWinCrownAni(dt, topScore, () => { ShowTable(true); });
    }

    public void ShowUIDailyWinCrownAni(int dailyStatus)
    {
        uiDaily3.Show(true, null);
        uiDaily3.ShowUIDailyWinCrownAni(dailyStatus);
    }

    public void SignInGooglePlus()
    {
        PlayGamesSignIn.Authenticate((bool success) =>
        {
            // The sign-in result is stored as 1 or 0 and saved right away.
            Singleton<GameSetting>.Instance.googleSigned = success ? 1 : 0;
            Singleton<GameSetting>.Instance.Save();
        });
    }
}
