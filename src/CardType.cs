/*
 * Menu that loads one of four game scenes by name and runs a quit panel: Escape toggles the panel,
 * no hides it, and yes asks the current Android activity to quit.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class CardType : MonoBehaviour {

    public UIButton btnSolitaire;
    public UIButton btnSpider;
    public UIButton btnfreeCell;
    public UIButton btnPyramid;
    public UIButton exit_yes;
    public UIButton exit_no;
    public GameObject exit_panel;

    /// <summary>
    /// Handlers are bound in Awake so they exist before any click can reach the buttons.
    /// </summary>
    void Awake()
    {
        EventDelegate.Set(btnSolitaire.onClick, OnSolitaireClick);
        EventDelegate.Set(btnSpider.onClick, OnSpiderClick);
        EventDelegate.Set(btnfreeCell.onClick, OnFreeCellClick);
        EventDelegate.Set(btnPyramid.onClick, OnPyramidClick);
        EventDelegate.Set(exit_yes.onClick,OnYesClick);
        EventDelegate.Set(exit_no.onClick,OnNoClick);
    }

    // Use this for initialization
    void Start () {

	}

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnEscapeKeyDown();
        }
    }

    public void OnSolitaireClick()
    {
        // Each scene name must match a scene in the build, or loading fails at runtime.
        SceneManager.LoadScene("main");
    }

    public void OnSpiderClick()
    {
        SceneManager.LoadScene("spiderGame");
    }

    public void OnFreeCellClick()
    {
        SceneManager.LoadScene("kongdang");
    }

    public void OnPyramidClick()
    {
        SceneManager.LoadScene("pyrimadGame");
    }

    public void OnYesClick()
    {
        // Reaches the running activity through UnityPlayer.currentActivity, which exists only on
        // Android; the activity must define a quitSelf method.
        AndroidJavaClass aj = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = aj.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("quitSelf");// 调用方法
    }

    public void OnNoClick()
    {
        exit_panel.SetActive(false);
    }

    //键盘按下ESC键退出
    void OnEscapeKeyDown()
    {
        // Pressing Escape while the panel is open closes it again.
        exit_panel.SetActive(! exit_panel.activeSelf);
    }
}
