// The host's input and output: turns typed lines into the taps, drags, keys and messages that
// Unity and NGUI would deliver, steps the player loop (in real time for the start, in simulated
// time for the tests), and prints what the screen holds.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the session's input state between commands: a frame clock for real-time pacing and at most
/// one object that is still held down by a press.
/// </summary>
public class Driver
{
    /// <summary>
    /// One simulated frame is 1/60 s, about 0.0167 s. Non-real-time runs always step by exactly
    /// this amount, so a test's timing does not depend on how fast the host is.
    /// </summary>
    public const float FrameTime = 1f / 60;
    readonly bool realTime;
    readonly Stopwatch clock = Stopwatch.StartNew();
    /// <summary>
    /// Clock time, in seconds, at which the last real-time frame began. It starts at 0, and the
    /// stopwatch starts when the Driver is built.
    /// </summary>
    double lastFrame;
    /// <summary>
    /// Set by "press" and released at the start of the next command other than show or wait. A
    /// press can therefore be held across waits and inspected with show.
    /// </summary>
    GameObject pressed;

    public Driver(bool realTime, string scene)
    {
        this.realTime = realTime;
        // Order matters: scene builders must be registered before LoadScene looks up the scene by
        // name, and the closing Frame gives the loaded scene its first step.
        Engine.Reset();
        Screen.orientation = ScreenOrientation.Portrait;
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Frame();
    }

    // One frame of the player loop; in real time it waits for the frame's turn.
    public void Frame()
    {
        float dt = FrameTime;
        if (realTime)
        {
            // Sleeps off whatever remains of the 1/60 s slot. For example, if the last frame began
            // at 1.000 s and it is now 1.010 s, it waits about 0.0067 s.
            double wait = lastFrame + FrameTime - clock.Elapsed.TotalSeconds;
            if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            double now = clock.Elapsed.TotalSeconds;
            // The step is the time that really passed, capped at 0.1 s. After a two-second stall
            // the game advances only 0.1 s instead of jumping.
            dt = (float)Math.Min(now - lastFrame, 0.1);
            lastFrame = now;
        }
        Engine.Step(dt);
    }

    public void Wait(float seconds)
    {
        // Runs about seconds/FrameTime frames, so "wait 0.5" runs about 30. Because the counter
        // adds floats, the count can be off by one. A zero or negative wait runs no frames.
        for (float t = 0; t < seconds; t += FrameTime)
        {
            Frame();
        }
    }

    // Runs one typed line; false when the session ends.
    public bool Execute(string line)
    {
        // Splits into at most four words, so the fourth keeps its inner spaces: "message X Func a
        // b" gives w[3] = "a b". Repeated spaces are dropped.
        string[] w = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        // Any pending press is released before the next command takes effect, including a new
        // "press". Only show and wait leave it held.
        if (pressed != null && w[0] != "show" && w[0] != "wait")
        {
            pressed.SendMessage("OnPress", false);
            pressed = null;
        }
        // For every command except wait, orientation and key, the second word names an object.
        // Find prints "no object" and returns null when nothing matches.
        GameObject go = w.Length > 1 && w[0] != "wait" && w[0] != "orientation" && w[0] != "key" ? Find(w[1]) : null;
        switch (w[0])
        {
            case "click":
                if (go == null) break;
                // A click on a pile lands on its top card, as it would for a finger. It gets a
                // full press, release and click sequence in the same frame.
                go = UnderFinger(go);
                go.SendMessage("OnPress", true);
                go.SendMessage("OnPress", false);
                go.SendMessage("OnClick");
                break;
            case "press":
                pressed = go == null ? null : UnderFinger(go);
                if (pressed != null) pressed.SendMessage("OnPress", true);
                break;
            case "drag":
                GameObject target = w.Length > 2 ? Find(w[2]) : null;
                if (go != null && target != null) Drag(UnderFinger(go), UnderFinger(target));
                break;
            case "key":
                // Only "escape" is understood; any other key word is reported and ignored.
                if (w.Length > 1 && w[1] == "escape") Input.PressKey(KeyCode.Escape);
                else Console.WriteLine("unknown key: " + line);
                break;
            case "message":
                // The third word is the method to call and the optional rest of the line is its
                // single string argument; with no rest the argument is null.
                if (go != null) go.SendMessage(w[2], w.Length > 3 ? w[3] : null);
                break;
            case "orientation":
                // Any word other than "landscape" selects portrait.
                Screen.orientation = w[1] == "landscape" ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
                break;
            case "wait":
                // Invariant culture makes "0.5" parse the same on every host locale.
                Wait(float.Parse(w[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                Console.Write(Show());
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
        return true;
    }

    // The active object whose path ends with the name; NAME#N is the N-th of them.
    public static GameObject Find(string name)
    {
        // A "#N" suffix picks the N-th match: "column3#2" looks for the second object whose path
        // ends in column3. A non-numeric suffix, or a '#' at position 0, keeps the whole name and
        // takes the first match.
        int n, at = name.LastIndexOf('#');
        if (at > 0 && int.TryParse(name.Substring(at + 1), out n)) name = name.Substring(0, at);
        else n = 1;
        foreach (GameObject go in Engine.objects)
        {
            // The leading "/" makes the match stop at a path segment: "table/column3" and
            // "column3" both match ".../table/column3", but "lumn3" does not. Which object is
            // first depends on the order of Engine.objects, and inactive objects are skipped.
            if (go.activeInHierarchy && ("/" + PathOf(go.transform)).EndsWith("/" + name) && --n == 0)
            {
                return go;
            }
        }
        Console.WriteLine("no object " + name);
        return null;
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
    }

    // A pile's spot is covered by its top card.
    static GameObject UnderFinger(GameObject go)
    {
        // An empty pile, or an object that is not a slot, is returned unchanged.
        CardSlot slot = go.GetComponent<CardSlot>();
        CardBase top = slot == null ? null : slot.GetTopCard();
        return top == null ? go : top.gameObject;
    }

    // Moves the finger until the card is over the target, as a player would.
    void Drag(GameObject card, GameObject target)
    {
        // Tries for at most 30 frames. Each step sends the whole remaining gap, converted to
        // screen pixels, and stops once the card is within 1 local unit of the target.
        card.SendMessage("OnDragStart");
        for (int i = 0; i < 30; i++)
        {
            Vector3 gap = target.transform.localPosition - card.transform.localPosition;
            if (gap.magnitude < 1) break;
            // Local units per screen pixel. With manualHeight 1280 on a 640-pixel-high screen the
            // scale is 2, so a 100-unit gap is sent as a 50-pixel drag.
            float scale = NGUITools.FindInParents<UIRoot>(card).manualHeight / (float)Screen.height;
            card.SendMessage("OnDrag", new Vector2(gap.x / scale, gap.y / scale));
            Frame();
        }
        card.SendMessage("OnDragEnd");
    }

    public string Show()
    {
        StringBuilder sb = new StringBuilder();
        GameControl gc = GameControl.gameControl;
        if (gc != null && !gc.destroyed)
        {
            // The layout is read from whichever root the game has made active, not from the
            // screen's orientation.
            bool portrait = gc.portraitRoot.activeSelf;
            sb.AppendLine("table: " + (portrait ? "portrait" : "landscape") + (gc.tableRoot.activeSelf ? "" : ", hidden"));
            // The stock is printed in reverse of its cardStack order; the other piles print in
            // stack order. Face-down cards print as "##" and face-up cards by name.
            Pile(sb, "stock", (portrait ? gc.cardDeck : gc.cardDeck_row).cardStack.AsEnumerable().Reverse());
            Pile(sb, "waste", (portrait ? gc.cardDraw : gc.cardDraw_row).cardStack);
            List<CardSite> sites = portrait ? gc.cardSiteList : gc.cardSiteList_row;
            for (int i = 0; i < sites.Count; i++) Pile(sb, "foundation" + (i + 1), sites[i].cardStack);
            for (int i = 0; i < gc.cardAnchorList.Count; i++) Pile(sb, "column" + (i + 1), gc.cardAnchorList[i].cardStack);
            sb.AppendLine("score " + gc.uiScore.text + "  moves " + gc.uiMoves.text + "  time " + gc.uiTime.text);
        }
        // Each active dialog gets one line: its name in brackets, then its visible widgets in
        // depth-first order.
        foreach (GameObject dialog in Scenes.dialogs)
        {
            if (dialog.activeInHierarchy)
            {
                sb.Append("[" + dialog.name + "]");
                Describe(dialog.transform, sb);
                sb.AppendLine();
            }
        }
        return sb.ToString();
    }

    static void Pile(StringBuilder sb, string name, IEnumerable<CardBase> cards)
    {
        sb.AppendLine(name + ": " + string.Join(" ", cards.Select(c => c.flip ? c.name : "##")));
    }

    static void Describe(Transform t, StringBuilder sb)
    {
        UIDate date = t.GetComponent<UIDate>();
        if (date != null)
        {
            // A date cell prints its day followed by flag letters for each active marker, plus "-"
            // when it cannot be clicked. Its children are not described.
            sb.Append(" " + date.day + (date.uiCrownTong.activeSelf ? "t" : "") + (date.uiCrown.activeSelf ? "c" : "")
                + (date.uiPlatinumCrown.activeSelf ? "p" : "") + (date.uiSelected.activeSelf ? "*" : "")
                + (date.uiNewTip.activeSelf ? "!" : "") + (date.clickable ? "" : "-"));
            return;
        }
        UILabel label = t.GetComponent<UILabel>();
        UIButton button = t.GetComponent<UIButton>();
        UIToggle toggle = t.GetComponent<UIToggle>();
        UIProgressBar bar = t.GetComponent<UIProgressBar>();
        UISprite sprite = t.GetComponent<UISprite>();
        UIBottom bottom = t.GetComponent<UIBottom>();
        if (label != null && !string.IsNullOrEmpty(label.text)) sb.Append(" " + t.name + "=\"" + label.text + "\"");
        // A button prints as [name] or [name off]; otherwise a toggle prints on/off; otherwise a
        // bare event listener prints as [name]. A label's text prints before any of these.
        if (button != null) sb.Append(" [" + t.name + (button.enabled ? "]" : " off]"));
        else if (toggle != null) sb.Append(" " + t.name + ":" + (toggle.value ? "on" : "off"));
        else if (t.GetComponent<UIEventListener>() != null) sb.Append(" [" + t.name + "]");
        if (bar != null) sb.Append(" " + t.name + "=" + bar.value.ToString("0.00", CultureInfo.InvariantCulture));
        // A sprite is printed only while partly filled: fillAmount 0.25 prints "name=0.25".
        if (sprite != null && sprite.fillAmount < 1) sb.Append(" " + t.name + "=" + sprite.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        if (bottom != null) sb.Append(" menu:" + (bottom.menuShowing ? "shown" : "hidden"));
        for (int i = 0; i < t.childCount; i++)
        {
            // Only children that are active themselves are visited. Their parent has already been
            // reached through active objects, so this matches what is on screen.
            if (t.GetChild(i).gameObject.activeSelf) Describe(t.GetChild(i), sb);
        }
    }
}
