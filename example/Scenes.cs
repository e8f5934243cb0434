// The host's part of the start: builds the scenes and prefabs that Unity would load from the
// project's asset files (objects, their inspector values and references). No scene files exist
// here; inspector parts that hold only a widget are filled by one general routine (Fill).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds every scene and prefab in code and keeps, in dialogs, the roots that Driver.Show reports.
/// </summary>
public static class Scenes
{
    // List lengths set in the inspector, by "Type.field"; lists not named here are left empty.
    static readonly Dictionary<string, int> counts = new Dictionary<string, int>
    {
        { "UIDaily2.uiTabToggle", 2 }, { "UIDaily2.todayList", 5 }, { "UIDaily2.day7List", 7 },
        { "UIDaily2.uiDay7Toggle", 7 }, { "UIDaily2.uiDay7Record", 7 },
        { "UIDaily3.uiDailyItemGoList", 7 }, { "UIDaily3.uiDailyHistoryItemGoList", 7 },
        { "UIDailyInfo.uiPageList", 4 }, { "UIBackdrop.items", 4 }, { "UICardBack.items", 4 },
        { "UICardFront.items", 8 }, { "UISelectLanguage.items", 2 },
        { "UIStatistics.totalLabels", 8 }, { "UIStatistics.draw1Labels", 8 }, { "UIStatistics.draw3Labels", 8 },
    };

    // The roots whose widgets `show` prints, in the current scene.
    public static List<GameObject> dialogs = new List<GameObject>();
    // CardDebug's inspector switch (the start's --debug-deal).
    public static bool debugDeal;

    /// <summary>
    /// Scene names and prefab paths are the keys the game passes to SceneManager.LoadScene and
    /// Resources. Each key is bound to a builder that creates fresh objects.
    /// </summary>
    public static void Register()
    {
        SceneManager.RegisterScene("loading", BuildLoading);
        SceneManager.RegisterScene("main", BuildMain);
        SceneManager.RegisterScene("menu", BuildMenu);
        Resources.RegisterPrefab("Prefabs/normal/CardBase", BuildCard);
        Resources.RegisterPrefab("Prefabs/normal/UI_Date", BuildDate);
        Resources.RegisterPrefab("Prefabs/normal/UI_Daily2Item", () => Fill(new GameObject("UI_Daily2Item").AddComponent<UIDaily2Item>()).gameObject);
        Resources.RegisterPrefab("Prefabs/normal/UI_Daily3Item", () => Fill(new GameObject("UI_Daily3Item").AddComponent<UIDaily3Item>()).gameObject);
        Resources.RegisterPrefab("Prefabs/normal/UI_Daily3HistoryItem", () => Fill(new GameObject("UI_Daily3HistoryItem").AddComponent<UIDaily3HistoryItem>()).gameObject);
    }

    // Fills every empty public field that holds a scene part with a new child named after the field
    // (list items get the field name and their number); a part that is a dialog starts hidden, a
    // tween disabled until the game plays it.
    public static T Fill<T>(T c) where T : Component
    {
        // Only public instance fields are visited. A field that already holds a value is kept,
        // which covers value types (their boxed value is never null) and any part assigned before
        // Fill runs.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            if (f.GetValue(c) != null)
            {
                continue;
            }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                // Arrays and List<T> of parts get one child per element, named after the field and
                // the element's number: a UIBackdrop's items become items1 to items4.
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                if (!IsPart(e))
                {
                    continue;
                }
                int n;
                // The key is the component's runtime type name and the field name. A missing key
                // leaves n at 0, so the field gets an empty array or list rather than null.
                counts.TryGetValue(c.GetType().Name + "." + f.Name, out n);
                IList list = t.IsArray ? Array.CreateInstance(e, n) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < n; i++)
                {
                    object part = Part(c.transform, f.Name + (i + 1), e);
                    if (t.IsArray) list[i] = part; else list.Add(part);
                }
                f.SetValue(c, list);
            }
            else if (IsPart(t))
            {
                // String and other non-part fields stay null.
                f.SetValue(c, Part(c.transform, f.Name, t));
            }
        }
        return c;
    }

    static bool IsPart(Type t)
    {
        return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
    }

    static object Part(Transform parent, string name, Type t)
    {
        GameObject go = Child(parent.gameObject, name);
        if (t == typeof(GameObject)) return go;
        if (t == typeof(Transform)) return go.transform;
        // The new component is filled in turn, so nested inspector parts are built to any depth.
        Component part = Fill(go.AddComponent(t));
        // Parts created here start hidden when they are dialogs and disabled when they are tweens.
        // Roots made by Dialog<T> are not created here, so BuildMain hides those separately.
        if (part is UIDialog) go.SetActive(false);
        if (part is UITweener) ((UITweener)part).enabled = false;
        return part;
    }

    public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        // The parent is set first, so x and y are positions relative to the parent.
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    // Moves the parts named by `fields` under the part in `parentField`, as the prefab nests them.
    static void Nest(Component c, string parentField, params string[] fields)
    {
        // Must run after Fill, because both the parent field and the moved fields must already
        // hold parts. List fields move every element.
        Transform parent = PartOf(c.GetType().GetField(parentField).GetValue(c)).transform;
        foreach (string field in fields)
        {
            object value = c.GetType().GetField(field).GetValue(c);
            foreach (object part in value is IList ? (IList)value : new object[] { value })
            {
                PartOf(part).transform.parent = parent;
            }
        }
    }

    static GameObject PartOf(object part)
    {
        return part is GameObject ? (GameObject)part : ((Component)part).gameObject;
    }

    static T Dialog<T>(GameObject root, string name) where T : Component
    {
        // Every root made here is printed by show whenever it is active.
        T dialog = Child(root, name).AddComponent<T>();
        dialogs.Add(dialog.gameObject);
        return dialog;
    }

    static void BuildLoading()
    {
        // Each build empties dialogs first, so show reports only the current scene's roots.
        dialogs.Clear();
        new GameObject("loading").AddComponent<XuanZhuan>();
    }

    static void BuildMenu()
    {
        dialogs.Clear();
        CardType menu = Fill(Dialog<CardType>(new GameObject("UI Root"), "CardType"));
        Nest(menu, "exit_panel", "exit_yes", "exit_no");
        // The exit panel starts hidden under the menu dialog.
        menu.exit_panel.SetActive(false);
    }

    static T Slot<T>(GameObject parent, string name, int index, float x, float y) where T : CardSlot
    {
        T slot = Child(parent, name, x, y).AddComponent<T>();
        // anchorIndex is the slot's number, and it doubles as its position in
        // GameControl.allCardSlot.
        slot.anchorIndex = index;
        return slot;
    }

    static void BuildMain()
    {
        dialogs.Clear();
        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.AddComponent<Camera>();
        GameObject root = new GameObject("UI Root");
        // manualHeight 1280 is the UI height that Driver.Drag converts from. The scale 2/1280
        // makes those 1280 units span 2 world units.
        root.AddComponent<UIRoot>().manualHeight = 1280;
        root.transform.localScale = new Vector3(2f / 1280, 2f / 1280, 2f / 1280);

        // DealCardsAni comes first so that its Start has run when GameControl deals.
        DealCardsAni deal = Child(root, "DealCardsAni").AddComponent<DealCardsAni>();
        GameControl gc = Child(root, "GameControl").AddComponent<GameControl>();
        gc.dealCardsAni = deal;
        gc.uiTableBackdrop = Child(root, "backdrop").AddComponent<UITexture>();
        gc.tableRoot = Child(root, "table");
        gc.portraitRoot = Child(gc.tableRoot, "portrait");
        gc.landscapeRoot = Child(gc.tableRoot, "landscape");

        // Slot indices: 0-3 portrait foundations, 4 and 5 landscape waste and stock, 6-9 landscape
        // foundations, 10 and 11 portrait waste and stock, 12-18 the columns of both layouts.
        CardSlot[] all = new CardSlot[19];
        // Each slot is stored at the index equal to its anchorIndex, so allCardSlot[k].anchorIndex
        // == k. GameControl's undo relies on this when it indexes allCardSlot by a move's slot
        // numbers.
        all[11] = gc.cardDeck = Slot<CardDeck>(gc.portraitRoot, "stock", 11, 300, 480);
        all[10] = gc.cardDraw = Slot<CardDraw>(gc.portraitRoot, "waste", 10, 170, 480);
        all[5] = gc.cardDeck_row = Slot<CardDeck>(gc.landscapeRoot, "stock", 5, 560, 250);
        all[4] = gc.cardDraw_row = Slot<CardDraw>(gc.landscapeRoot, "waste", 4, 560, 50);
        gc.cardSiteList = new List<CardSite>();
        gc.cardSiteList_row = new List<CardSite>();
        gc.cardAnchorList = new List<CardAnchor>();
        for (int i = 0; i < 4; i++)
        {
            // Portrait foundations sit in a row at y 480, at x -300, -200, -100 and 0. Landscape
            // foundations sit in a column at x -560, at y 300, 150, 0 and -150.
            CardSite site = Slot<CardSite>(gc.portraitRoot, "foundation" + (i + 1), i, -300 + 100 * i, 480);
            CardSite siteRow = Slot<CardSite>(gc.landscapeRoot, "foundation" + (i + 1), 6 + i, -560, 300 - 150 * i);
            gc.cardSiteList.Add(site);
            gc.cardSiteList_row.Add(siteRow);
            all[i] = site;
            all[6 + i] = siteRow;
        }
        for (int i = 0; i < 7; i++)
        {
            // The columns sit under the table root so both layouts share them. Column i+1 gets
            // capacity i+1, so column7 has capacity 7.
            CardAnchor column = Slot<CardAnchor>(gc.tableRoot, "column" + (i + 1), 12 + i, -300 + 100 * i, 320);
            column.capacity = i + 1;
            gc.cardAnchorList.Add(column);
            all[12 + i] = column;
        }
        gc.allCardSlot = new List<CardSlot>(all);
        gc.uiHint = Fill(Child(gc.tableRoot, "uiHint").AddComponent<UIHint>());
        gc.uiHint.gameObject.SetActive(false);

        GameObject topBar = Child(root, "topBar", 0, 600);
        gc.uiScore = Child(topBar, "score").AddComponent<UILabel>();
        gc.uiMoves = Child(topBar, "moves").AddComponent<UILabel>();
        gc.uiTime = Child(topBar, "time").AddComponent<UILabel>();

        // The cross-promotion panel doubles as the exit panel (the bottom bar's ad panels).
        CurAds curAds = Fill(Dialog<CurAds>(root, "curAds"));
        // The buttons move under the panel they belong to, so hiding a panel also hides its
        // buttons.
        Nest(curAds, "curPanel", "freeCellBtn", "spiderBtn", "collictionBtn", "CloseBtn");
        Nest(curAds, "ExitPanel", "freeCellBtn1", "spiderBtn1", "collictionBtn1", "yesBtn", "NoBtn");
        curAds.gameObject.SetActive(false);
        gc.curAds = curAds;
        AdsVideo video = Fill(Dialog<AdsVideo>(root, "adsVideo"));
        video.gameObject.SetActive(false);

        UIBottom bottom = Dialog<UIBottom>(root, "uiBottom");
        // These fields are assigned before Fill(bottom), so Fill keeps them instead of making new
        // children.
        bottom.Ads_Panel = curAds.gameObject;
        bottom.Ads_Panel1 = curAds.curPanel;
        bottom.Ads_Panel2 = curAds.ExitPanel;
        bottom.video_panel = video.gameObject;
        Fill(bottom);
        // The tween targets are set after Fill, because Fill creates the tweens. The three slide
        // tweens move by 200 units downward, and the last one turns by 180 degrees around z.
        bottom.uiTween.to = new Vector3(0, -200, 0);
        bottom.uiTweenUpdownBtn.to = new Vector3(0, -200, 0);
        bottom.uiCurAdsAni.to = new Vector3(0, -200, 0);
        bottom.uiUpDownAni.to = new Vector3(0, 0, 180);
        foreach (GameObject tip in new[] { bottom.uiOptionTipGo, bottom.uiDailyTipGo, bottom.uiTweenFlashing.gameObject })
        {
            tip.SetActive(false);
        }
        gc.uiBottom = bottom;

        gc.uiGameTipBox = Dialog<UIGameTipBox>(root, "uiGameTipBox");
        // UI_Hint is wired to the bottom bar's hint button before Fill, so Fill does not replace
        // it.
        gc.uiGameTipBox.UI_Hint = bottom.uiHintBtn;
        Fill(gc.uiGameTipBox).gameObject.SetActive(false);

        gc.uiGameWin = Fill(Dialog<UIGameWin>(root, "uiGameWin"));
        // The win dialog's plain GameObject fields point at the objects of the buttons Fill
        // created, rather than at separate children.
        gc.uiGameWin.BtnOk = gc.uiGameWin.uiConformBtn.gameObject;
        gc.uiGameWin.Btnnew = gc.uiGameWin.uiNewGameBtn.gameObject;
        gc.uiGameWin.BtnOk_daily = gc.uiGameWin.uiConformBtn_daily.gameObject;
        gc.uiGameWin.gameObject.SetActive(false);

        gc.uiDaily = Dialog<UIDaily>(root, "uiDaily");
        gc.uiDaily.UI_Hint = bottom.uiHintBtn;
        gc.uiDaily.videoDlg = video.gameObject;
        Fill(gc.uiDaily);
        // Only the first info page stays active; pages 2 onward start hidden.
        for (int i = 1; i < gc.uiDaily.uiDailyInfo.uiPageList.Count; i++)
        {
            gc.uiDaily.uiDailyInfo.uiPageList[i].SetActive(false);
        }
        Nest(gc.uiDaily, "chengjiu", "oneBtn", "twoBtn", "threeBtn", "daily_close", "reward1", "reward2", "reward3",
            "daily_play1", "daily_play2", "daily_play3");
        // daily_line is filled as a plain GameObject and gains its sprite here.
        gc.uiDaily.daily_line.AddComponent<UISprite>();
        gc.uiDaily.chengjiu.SetActive(false);
        gc.uiDaily.uiGetCrown.gameObject.SetActive(false);
        gc.uiDaily2 = Fill(Dialog<UIDaily2>(root, "uiDaily2"));
        Nest(gc.uiDaily2, "todayGo", "todayList");
        Nest(gc.uiDaily2, "day7Go", "day7List");
        Nest(gc.uiDaily2, "uiTodayTipGo", "uiTodayTipScore", "uiTodayTipTime", "uiTodayTipMoves", "uiTodayTipDate");
        foreach (UIToggle tab in gc.uiDaily2.uiTabToggle)
        {
            // Giving both tabs the same group makes them mutually exclusive.
            tab.group = 1;
        }
        gc.uiDaily3 = Fill(Dialog<UIDaily3>(root, "uiDaily3"));
        Nest(gc.uiDaily3, "uiTab1ContentGo", "uiDailyItemGoList");
        Nest(gc.uiDaily3, "uiTab2ContentGo", "uiDailyHistoryItemGoList");
        gc.uiDailyNotice = Fill(Dialog<UIDailyNotice>(root, "uiDailyNotice"));
        gc.uiOption = Fill(Dialog<UIOption>(root, "uiOption"));
        // Each picker gets its own group, 2 to 5. Items are exclusive within one picker, but
        // choices in different pickers do not affect each other.
        int group = 2;
        foreach (UIPicker picker in new UIPicker[] { gc.uiOption.uiBackdrop, gc.uiOption.uiCardBack, gc.uiOption.uiCardFront, gc.uiOption.uiLanguage })
        {
            foreach (UIToggle item in picker.items)
            {
                item.group = group;
            }
            group++;
        }
        gc.uiStatistics = Fill(Dialog<UIStatistics>(root, "uiStatistics"));
        // Hides every dialog root that carries a UIDialog; roots without one keep the state set
        // above.
        foreach (GameObject dialog in dialogs)
        {
            if (dialog.GetComponent<UIDialog>() != null)
            {
                dialog.SetActive(false);
            }
        }

        NoticeControl notice = Fill(Child(root, "NoticeControl").AddComponent<NoticeControl>());
        Nest(notice, "PushDlg", "pushClose", "pushGo", "pushText");
        notice.PushDlg.SetActive(false);
        // The push dialog is not made by Dialog<T>, so it is added to dialogs by hand to be
        // reported by show.
        dialogs.Add(notice.PushDlg);

        Child(root, "SoundManager").AddComponent<SoundManager>();
        // The card-debug switch comes from the host's debugDeal flag, which GameControl reads when
        // shuffling and dealing.
        Child(root, "CardDebug").AddComponent<CardDebug>().isDebugOn = debugDeal;
        Child(root, "myFps").AddComponent<myFps>();
        Child(root, "Delay").AddComponent<UISpriteAnimation>().gameObject.AddComponent<Delay>();
        Child(root, "ShiPei").AddComponent<ShiPei>();

        // A camera that shows the table area only.
        GameObject viewport = Child(root, "viewportCamera");
        viewport.AddComponent<Camera>();
        UIViewport uiViewport = viewport.AddComponent<UIViewport>();
        uiViewport.sourceCamera = mainCamera.GetComponent<Camera>();
        // The corners lie in the table root's space and frame an area 720 units wide and 1080
        // units high.
        uiViewport.topLeft = Child(gc.tableRoot, "topLeft", -360, 560).transform;
        uiViewport.bottomRight = Child(gc.tableRoot, "bottomRight", 360, -520).transform;
    }

    // CardBase: eight styles side by side, each with its sprites, shadows, and the Animation and
    // CardShake whose shake and flip clips end in CardShake's callbacks.
    static GameObject BuildCard()
    {
        GameObject go = new GameObject("CardBase");
        CardBase card = go.AddComponent<CardBase>();
        card.depthPanel = go.AddComponent<UIPanel>();
        card.tweenPosition = go.AddComponent<TweenPosition>();
        // Card moves tween over 0.3 s. The tween starts disabled until a move plays it.
        card.tweenPosition.duration = 0.3f;
        card.tweenPosition.enabled = false;
        card.styleGo = new List<GameObject>();
        card.cardColorStyle = new List<UISprite>();
        card.cardColorBigStyle = new List<UISprite>();
        card.cardNumberStyle = new List<UISprite>();
        card.cardBackStyle = new List<UISprite>();
        card.aniStyle = new List<Animation>();
        card.shakeStyle = new List<CardShake>();
        card.frontShadowStyle = new List<GameObject>();
        card.backShadowStyle = new List<GameObject>();
        card.particleList = new List<GameObject>();
        for (int i = 0; i < 8; i++)
        {
            GameObject style = Child(go, "style" + (i + 1));
            GameObject shake = Child(style, "shake");
            Animation ani = shake.AddComponent<Animation>();
            // Each clip's only event fires at the clip's end, so CardShake's OnShakeEnd comes 0.3
            // s after a shake starts and OnFlipEnd 0.2 s after a flip starts.
            ani.AddClip(Clip(0.3f, "OnShakeEnd"), "AM_Card_Shake");
            ani.AddClip(Clip(0.2f, "OnFlipEnd"), "AM_Card_Show");
            card.aniStyle.Add(ani);
            card.shakeStyle.Add(shake.AddComponent<CardShake>());
            card.cardColorStyle.Add(Child(shake, "color").AddComponent<UISprite>());
            card.cardColorBigStyle.Add(Child(shake, "colorBig").AddComponent<UISprite>());
            card.cardNumberStyle.Add(Child(shake, "number").AddComponent<UISprite>());
            UISprite back = Child(shake, "back").AddComponent<UISprite>();
            // Only the back sprite is given a size, 90 by 120.
            back.width = 90;
            back.height = 120;
            card.cardBackStyle.Add(back);
            card.frontShadowStyle.Add(Child(shake, "frontShadow"));
            card.backShadowStyle.Add(Child(shake, "backShadow"));
            card.styleGo.Add(style);
            // Only style1 starts active; the others wait for a style change.
            style.SetActive(i == 0);
        }
        for (int i = 0; i < 4; i++)
        {
            card.particleList.Add(Child(go, "particle" + (i + 1)));
            // The four particle objects start hidden.
            card.particleList[i].SetActive(false);
        }
        return go;
    }

    static GameObject BuildDate()
    {
        UIDate date = Fill(new GameObject("UI_Date").AddComponent<UIDate>());
        // All markers start hidden, so a fresh date prints only its day in show until the game
        // turns flags on.
        foreach (GameObject marker in new[] { date.uiCrownTong, date.uiCrown, date.uiPlatinumCrown, date.uiNewTip, date.uiSelected })
        {
            marker.SetActive(false);
        }
        return date.gameObject;
    }

    static AnimationClip Clip(float length, string endEvent)
    {
        AnimationClip clip = new AnimationClip();
        clip.length = length;
        AnimationEvent e = new AnimationEvent();
        e.functionName = endEvent;
        e.time = length;
        clip.AddEvent(e);
        return clip;
    }
}
