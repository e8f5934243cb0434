/*
 * Settings dialog that mirrors GameSetting. Awake loads the current values into the toggles and
 * wires them, and each toggle change writes its field and saves at once. The backdrop, card back,
 * card front and language buttons open sub-panels, and each panel's callback refreshes the
 * matching preview here. Escape closes an open sub-panel first and the dialog itself only when
 * none of those checked is showing.
 */
using UnityEngine;

public class UIOption : UIDialog
{
    public UIButton uiConfirm;
    public UIToggle[] uiScoring;
    public UIToggle uiSound;
    public UIToggle uiMusic;
    public UIToggle uiDraw3;
    public UIToggle uiHint;

    public GameObject uiBackdropBtn;
    public GameObject uiCardBackBtn;
    public GameObject uiCardFrontBtn;
    public GameObject uiLanguageBtn;

    public GameObject uiContactUsBtn;

    public UIBackdrop uiBackdrop;
    public UICardBack uiCardBack;
    public UICardFront uiCardFront;
    public UISelectLanguage uiLanguage;

    public UISprite uiCardBackSprite;
    public UISprite uiCardFrontSprite;
    public UISprite uiLanguageSprite;

    public UITexture uiBackdropTexture;

    public UIScrollView uiScrollview;
    public UIGrid uiGrid;

    void Awake()
    {
        // Values are assigned before the onChange handlers are added below, so loading them does
        // not write and save the settings again.
        uiHint.value = (Singleton<GameSetting>.Instance.hint == 1);
        uiSound.value = (Singleton<GameSetting>.Instance.sound == 1);
        uiMusic.value = (Singleton<GameSetting>.Instance.music == 1);
        uiDraw3.value = (Singleton<GameSetting>.Instance.cardMode == 3);

        EventDelegate.Add(uiConfirm.onClick, OnCloseBtn);
        EventDelegate.Add(uiSound.onChange, OnSoundChange);
        EventDelegate.Add(uiMusic.onChange, OnMusicChange);
        EventDelegate.Add(uiDraw3.onChange, OnDraw3Change);
        EventDelegate.Add(uiHint.onChange, OnHintChange);
        UIEventListener.Get(uiBackdropBtn).onClick = OnBackdropBtn;
        UIEventListener.Get(uiCardBackBtn).onClick = OnCardBackBtn;
        UIEventListener.Get(uiCardFrontBtn).onClick = OnCardFrontBtn;
        UIEventListener.Get(uiLanguageBtn).onClick = OnLanguageBtn;

        UIEventListener.Get(uiContactUsBtn).onClick = OnContactUsBtn;
    }

    void Start()
    {
        // Previews are filled before the scroll view is reset and the grid is asked to reposition
        // on its next update.
        SetCardBack();
        SetCardFront();
        SetBackdrop();
        SetLanguage();

        uiScrollview.ResetPosition();
        uiGrid.repositionNow = true;
    }

    public override void OnEscapeKeyDown()
    {
        // Checks the sub-panels in a fixed order and forwards Escape to the first one that is
        // showing.
        if (uiBackdrop.IsShowing())
        {
            uiBackdrop.OnEscapeKeyDown();
        }
        else if (uiCardBack.IsShowing())
        {
            uiCardBack.OnEscapeKeyDown();
        }
        else if (uiCardFront.IsShowing())
        {
            uiCardFront.OnEscapeKeyDown();
        }
        else
        {
            base.OnEscapeKeyDown();
        }
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    void OnClose()
    {
        base.OnClose();
    }

    void SetLanguage()
    {
        string languageString = Localization.language;
        uiLanguageSprite.spriteName = "Flag_" + languageString;
    }

    void SetCardBack()
    {
        string cardback = Singleton<GameSetting>.Instance.cardback;
        uiCardBackSprite.spriteName = cardback;
    }

    void SetCardFront()
    {
        int style = Singleton<GameSetting>.Instance.style;
        // Styles count from 0 but sprite names from 01: style 0 gives "Card-Style-01", style 11
        // gives "Card-Style-12".
        uiCardFrontSprite.spriteName = string.Format("Card-Style-{0:D2}", style + 1);
    }

    void OnCardBackBtn(GameObject go)
    {
        // The callback refreshes the preview sprite from the setting the sub-panel changed.
        uiCardBack.Show(true, () =>
        {
            SetCardBack();
        });
    }

    void OnCardFrontBtn(GameObject go)
    {
        uiCardFront.Show(true, () =>
        {
            SetCardFront();
        });
    }
    private string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
    void OnContactUsBtn(GameObject go)
    {
        string email = "feedback@support.example";
        // The subject carries the game version, device model and operating system; the body is
        // left empty.
        string subject = "Solitaire feedback (" + GameControl.version + ", "+SystemInfo.deviceModel+", "+SystemInfo.operatingSystem+")";

        Application.OpenURL("mailto:" + email + "?subject=" + MyEscapeURL(subject) + "&body=");
    }

    void OnLanguageBtn(GameObject go)
    {
        uiLanguage.Show(true, () =>
        {
            SetLanguage();
        });
    }

    void SetBackdrop()
    {
        string backdrop = Singleton<GameSetting>.Instance.backdrop;
        // Loads the texture named by the backdrop setting from Textures/UI/BG; a name with no
        // matching resource yields a null texture.
        uiBackdropTexture.mainTexture = Resources.Load("Textures/UI/BG/" + backdrop) as Texture;
    }

    void OnBackdropBtn(GameObject go)
    {
        uiBackdrop.Show(true, () =>
        {
            SetBackdrop();
        });
    }

    void OnSoundChange()
    {
        // Booleans are stored as 1 or 0, the form Awake reads back.
        int value = uiSound.value ? 1 : 0;
        Singleton<GameSetting>.Instance.sound = value;
        Singleton<GameSetting>.Instance.Save();
    }

    void OnMusicChange()
    {
        int value = uiMusic.value ? 1 : 0;
        Singleton<GameSetting>.Instance.music = value;
        Singleton<GameSetting>.Instance.Save();
    }

    void OnDraw3Change()
    {
        // Draw-3 maps to cardMode 3 and unchecked to 1, the same values Awake tests against 3.
        int value = uiDraw3.value ? 3 : 1;
        Singleton<GameSetting>.Instance.cardMode = value;
        Singleton<GameSetting>.Instance.Save();
    }

    void OnHintChange()
    {
        int value = uiHint.value ? 1 : 0;
        Singleton<GameSetting>.Instance.hint = value;
        Singleton<GameSetting>.Instance.Save();
    }

    void OnTimeMovesChange()
    {
    }

    void OnLeftHandedChange()
    {
    }

    void OnCloseBtn()
    {
        OnClose();
    }
}
