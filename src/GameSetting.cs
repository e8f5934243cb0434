/*
 * Holds the game's user settings as public fields and keeps them in PlayerPrefs under keys named
 * like the fields. Awake fills the fields through Load, and later changes reach storage only when
 * Save is called. Save and Load must use identical key strings, or a saved value is never read
 * back and its default returns.
 */
using UnityEngine;

public class GameSetting : Singleton<GameSetting>
{
    public int hint;
    public int sound;
    public int music;
    public int cardMode;
    public int timeMoves;
    public int leftHanded;
    public int scoring;
    public string backdrop;
    public string cardback;
    public int style;
    public int googleSigned;
    public int notify;
    public int rateNotice;
    public int newCardbackNotice;
    public int firstPlay;
    public string lastDailyNotice;
    public string language;

    /// <summary>
    /// Loading here means the fields already hold stored or default values by the time other
    /// components read them.
    /// </summary>
    void Awake()
    {
        Load();
    }

    /// <summary>
    /// Writes every field, including the string ones, and then flushes, so a partial set is never
    /// left only in memory.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetInt("hint", hint);
        PlayerPrefs.SetInt("sound", sound);
        PlayerPrefs.SetInt("music", music);
        PlayerPrefs.SetInt("cardMode", cardMode);
        PlayerPrefs.SetInt("timeMoves", timeMoves);
        PlayerPrefs.SetInt("leftHanded", leftHanded);
        PlayerPrefs.SetInt("scoring", scoring);
        PlayerPrefs.SetString("backdrop", backdrop);
        PlayerPrefs.SetString("cardback", cardback);
        PlayerPrefs.SetInt("style", style);
        PlayerPrefs.SetInt("googleSigned", googleSigned);
        PlayerPrefs.SetInt("notify", notify);
        PlayerPrefs.SetInt("rateNotice", rateNotice);
        PlayerPrefs.SetInt("newCardbackNotice", newCardbackNotice);
        PlayerPrefs.SetInt("firstPlay", firstPlay);
        PlayerPrefs.SetString("lastDailyNotice", lastDailyNotice);
        PlayerPrefs.SetString("language", language);
        // Without this flush, the values set above may stay in memory until Unity writes
        // PlayerPrefs on its own.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Each read falls back to the given default when the key has never been stored, so a first
    /// launch gets these values without any save.
    /// </summary>
    public void Load()
    {
        bool save = false;
        hint = PlayerPrefs.GetInt("hint", 1);
        sound = PlayerPrefs.GetInt("sound", 1);
        music = PlayerPrefs.GetInt("music", 1);
        cardMode = PlayerPrefs.GetInt("cardMode", 1);
        timeMoves = PlayerPrefs.GetInt("timeMoves", 1);
        leftHanded = PlayerPrefs.GetInt("leftHanded", 0);
        scoring = PlayerPrefs.GetInt("scoring", 1);
        backdrop = PlayerPrefs.GetString("backdrop", "BG01");
        cardback = PlayerPrefs.GetString("cardback", "Card-Back-BG-01");
        style = PlayerPrefs.GetInt("style", 0);
        googleSigned = PlayerPrefs.GetInt("googleSigned", 0);
        notify = PlayerPrefs.GetInt("notify", 1);
        // The default comes from a constant on UIRateBox rather than a literal, so changing that
        // constant changes what new installs start with.
        rateNotice = PlayerPrefs.GetInt("rateNotice", UIRateBox.RATE_NOTICE_1);
        newCardbackNotice = PlayerPrefs.GetInt("newCardbackNotice", 1);
        firstPlay = PlayerPrefs.GetInt("firstPlay", 1);
        // An empty string is the "not set yet" value for both this field and language.
        lastDailyNotice = PlayerPrefs.GetString("lastDailyNotice", string.Empty);
        language = PlayerPrefs.GetString("language", string.Empty);

        if (save)
        {
            Save();
        }
    }
}
