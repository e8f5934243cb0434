// Stands in for the NGUI plug-in (Tasharen Entertainment's UI kit for Unity): the widgets, buttons,
// toggles, event delegates, tweens and localization table the game's scripts use. Nothing is drawn;
// the members keep their values and do the small real work the callers rely on (clicks run the
// handlers, toggles act as tabs, tweens move things over time, Localization reads the CSV table).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// ---------------------------------------------------------------- widgets

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
    public float alpha = 1f;
    public int depth;
}

public class UISprite : UIWidget
{
    public string spriteName;
    float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
    public int depth;
    public float alpha = 1f;
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 1280;
}

public static class NGUITools
{
    // The component T on the object itself or on the nearest parent that has one.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }
}

// ---------------------------------------------------------------- events

public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;

    public EventDelegate(Callback callback)
    {
        mCallback = callback;
    }

    public void Execute()
    {
        if (mCallback != null) mCallback();
    }

    // Replaces whatever the list held with this one callback.
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        list.Clear();
        return Add(list, callback);
    }

    // Adds the callback unless the list already has it.
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null || callback == null) return null;
        foreach (EventDelegate del in list)
        {
            if (del.mCallback == callback) return del;
        }
        EventDelegate added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        // a handler may change the list (Set/Add), so run over a copy
        foreach (EventDelegate del in list.ToArray())
        {
            if (del != null) del.Execute();
        }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    // Messages sent by the host when the object is clicked or pressed.
    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null) onPress(gameObject, isPressed);
    }
}

// ---------------------------------------------------------------- buttons and toggles

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    State mState = State.Normal;

    public State state
    {
        get { return mState; }
        set { SetState(value, false); }
    }

    // Nothing is tinted here; the state is only kept.
    public virtual void SetState(State state, bool instant)
    {
        mState = state;
    }
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }
}

public class UIToggle : MonoBehaviour
{
    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mValue;

    public bool value
    {
        get { return mValue; }
        set
        {
            if (mValue == value) return;

            // toggles sharing a group act as tabs: only one of them is on
            if (value && group != 0)
            {
                foreach (GameObject go in new List<GameObject>(Engine.objects))
                {
                    UIToggle other = go.GetComponent<UIToggle>();
                    if (other != null && other != this && other.group == group) other.value = false;
                }
            }

            mValue = value;
            EventDelegate.Execute(onChange);
        }
    }

    void OnClick()
    {
        // a grouped toggle that is on can't be turned off by a click
        if (group != 0 && mValue) return;
        value = !mValue;
    }
}

public class UIProgressBar : MonoBehaviour
{
    float mValue;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}

public class UIScrollView : MonoBehaviour
{
    // Nothing scrolls here (no dragging), so the view is always at its start.
    public void ResetPosition()
    {
    }
}

public class UIGrid : MonoBehaviour
{
    public bool repositionNow;

    // The children keep the places the host gave them; the request is taken on the next frame.
    void Update()
    {
        if (repositionNow) repositionNow = false;
    }
}

public class UISpriteAnimation : MonoBehaviour
{
    public int frames = 8;
    public float framesPerSecond = 30f;

    bool mPlaying;
    float mElapsed;

    public bool isPlaying
    {
        get { return mPlaying; }
    }

    // Starts over from the first frame.
    public void Play()
    {
        mPlaying = true;
        mElapsed = 0f;
    }

    void Update()
    {
        if (!mPlaying || framesPerSecond <= 0f) return;
        mElapsed += Time.deltaTime;
        if (mElapsed >= frames / framesPerSecond) mPlaying = false;
    }
}

// ---------------------------------------------------------------- tweens

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    float mFactor;
    float mDirection = 1f;     // 1 forward, -1 reverse

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    // Back to the start of the current direction (0 forward, 1 reverse), sampled at once.
    public void ResetToBeginning()
    {
        mFactor = mDirection < 0f ? 1f : 0f;
        OnUpdate(mFactor);
    }

    // factor 0 is `from`, 1 is `to`, exactly.
    protected abstract void OnUpdate(float factor);

    protected static Vector3 Lerp(Vector3 from, Vector3 to, float factor)
    {
        return factor >= 1f ? to : factor <= 0f ? from : from + (to - from) * factor;
    }

    void Update()
    {
        mFactor = Mathf.Clamp01(mFactor + (duration > 0f ? Time.deltaTime / duration : 1f) * mDirection);
        OnUpdate(mFactor);
        if (mFactor == (mDirection > 0f ? 1f : 0f)) enabled = false;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = Lerp(from, to, factor);
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localEulerAngles = Lerp(from, to, factor);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        float a = factor >= 1f ? to : factor <= 0f ? from : from + (to - from) * factor;
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = a;
            return;
        }
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.alpha = a;
    }
}

// ---------------------------------------------------------------- localization

public static class Localization
{
    const string PrefKey = "Language";

    static Dictionary<string, string[]> mTable;
    static string[] mLanguages = new string[0];
    static int mIndex;          // column of the current language (0 = first language)
    static string mLanguage;

    public static string[] knownLanguages
    {
        get
        {
            EnsureLoaded();
            return mLanguages;
        }
    }

    public static string language
    {
        get
        {
            EnsureLoaded();
            return mTable != null ? mLanguage : PlayerPrefs.GetString(PrefKey);
        }
        set
        {
            EnsureLoaded();
            int index = System.Array.IndexOf(mLanguages, value);
            if (index < 0)
            {
                Debug.LogWarning("Localization: unknown language '" + value + "'");
                return;
            }
            mIndex = index;
            mLanguage = value;
            PlayerPrefs.SetString(PrefKey, value);
        }
    }

    // The value in the current language (the first language's when that cell is empty), or the key.
    public static string Get(string key)
    {
        EnsureLoaded();
        string[] values;
        if (key == null || mTable == null || !mTable.TryGetValue(key, out values)) return key;
        if (mIndex < values.Length && !string.IsNullOrEmpty(values[mIndex])) return values[mIndex];
        if (values.Length > 0 && !string.IsNullOrEmpty(values[0])) return values[0];
        return key;
    }

    // Reads Resources/Localization on first use (tried again later while it is missing).
    static void EnsureLoaded()
    {
        if (mTable != null) return;
        TextAsset asset = Resources.Load("Localization") as TextAsset;
        if (asset == null || string.IsNullOrEmpty(asset.text)) return;

        List<List<string>> rows = ParseCsv(asset.text);
        if (rows.Count == 0 || rows[0].Count < 2) return;

        List<string> header = rows[0];
        mLanguages = header.GetRange(1, header.Count - 1).ToArray();
        Dictionary<string, string[]> table = new Dictionary<string, string[]>();
        for (int i = 1; i < rows.Count; i++)
        {
            List<string> row = rows[i];
            if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
            table[row[0]] = row.GetRange(1, row.Count - 1).ToArray();
        }
        mTable = table;

        string saved = PlayerPrefs.GetString(PrefKey);
        mIndex = System.Array.IndexOf(mLanguages, saved);
        if (mIndex < 0) mIndex = 0;
        mLanguage = mLanguages[mIndex];
    }

    // CSV rows: fields split by commas; a quoted field may hold commas, line breaks and "" for a quote.
    static List<List<string>> ParseCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        int i = text.Length > 0 && text[0] == '\uFEFF' ? 1 : 0;

        for (; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"') field.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { row.Add(field.ToString()); field.Length = 0; }
            else if (c == '\r' || c == '\n')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                row.Add(field.ToString());
                field.Length = 0;
                if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
                row = new List<string>();
            }
            else field.Append(c);
        }
        row.Add(field.ToString());
        if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
        return rows;
    }
}
