/*
 * Shows a notice dialog built from data that arrives as a string. Start calls the static getInfo
 * on the Android class, and CallBack splits a colon-separated string into a TSEntity. CallBack
 * then shows the game text in the dialog; for three known messages it fills the %s placeholder
 * from the total stats. The go button routes by the stored destination and logs a click event with
 * the stored day number and index.
 */
using System;
using UnityEngine;

public class NoticeControl : MonoBehaviour
{
    private AndroidJavaClass ajc;
    public GameObject PushDlg;
    public GameObject DayDaily;
    public GameObject Setting;
    public UIButton pushClose;
    public UIButton pushGo;
    public UILabel pushText;

    private TSEntity ts;

    void Awake()
    {
        ajc = new AndroidJavaClass("com.brivetix.solitaire.free.UnityApi");
        //设置返回事件
        EventDelegate.Set(pushClose.onClick, OnCloseBtnClick);
        //设置跳转事件
        EventDelegate.Set(pushGo.onClick, OnGoBtnClick);
        ts = new TSEntity();
}

    void Start()
    {

        if (ajc != null)
        {
            ajc.CallStatic("getInfo");
        }
    }


    /// <summary>
    /// Expects at least seven colon-separated fields in the order text, destination, game text,
    /// card count, skin flag, day number and index, so a colon inside any text shifts the later
    /// fields; fewer fields throw IndexOutOfRangeException. Example: "a:setting:b:3:true:2:5" sets
    /// goWhere to setting and cardNum to 3.
    /// </summary>
    public void CallBack(string info)
    {
        if (info != null && !info.Equals(string.Empty))
        {
            //获得信息
            string[] strArray = info.Split(':');
            ts.text = strArray[0];
            ts.goWhere = strArray[1];
            ts.game_text = strArray[2];
            ts.cardNum = strArray[3];
            ts.changePifu = strArray[4];
            ts.daynum = strArray[5];
            ts.index = strArray[6];
        }
        else
        {
            Debug.LogError("数据为空");
        }

        // On empty input the fields keep their earlier values; before any successful parse
        // game_text is null and no dialog opens.
        if (ts.game_text != null)
        {
            PushDlg.SetActive(true);
            TotalStats stats = Singleton<TotalStats>.Instance;
            TotalStats.Stats stat = stats.GetTotalStats();
            // The check matches by suffix, but the text shown is rebuilt from the template alone,
            // so any words before the template are dropped.
            if (ts.game_text.EndsWith("Your best time rercord is %s Refresh this record!"))
            {
                string s = "Your best time rercord is %s Refresh this record!";
                string time = stat.BestTime();
                s = s.Replace("%s", time);
                pushText.text = s;
            }
            else if (ts.game_text.EndsWith("Your best score record is %s Refresh this record!"))
            {
                string s = "Your best score record is %s Refresh this record!";
                string score = stat.cumulativeScore.ToString();
                s = s.Replace("%s", score);
                pushText.text = s;
            }
            else if (ts.game_text.EndsWith("Your winning percentage is %s Refresh this record!"))
            {
                string s = "Your winning percentage is %s Refresh this record!";
                string win = stat.WinPercentage();
                s = s.Replace("%s", win);
                pushText.text = s;
            }
            else
            {
                pushText.text = ts.game_text;
            }
        }
    }


    //做返回按钮的事件
    void OnCloseBtnClick()
    {
        PushDlg.SetActive(false);
    }

    //做跳转的界面
    void OnGoBtnClick()
    {
        PushDlg.SetActive(false);
        // The dialog is hidden at once and destroyed a second later, so it is gone for any later
        // CallBack.
        Destroy(PushDlg, 1.0f);
        // Requires CallBack to have parsed data first, since goWhere is null until then.
        if (ts.goWhere.Equals("dayDaily"))
        {
            GameControl.gameControl.ShowUIDaily();
        }
        else if (ts.goWhere.Equals("setting"))
        {
            GameControl.gameControl.ShowUIOption();
        }
        else if (ts.goWhere.Equals("mainGame"))
        {
            // Only the value 3 changes and saves the card mode before starting a new game; the
            // skin flag is checked separately, so both can apply.
            if (ts.cardNum.Equals("3"))
            {
                Singleton<GameSetting>.Instance.cardMode = 3;
                Singleton<GameSetting>.Instance.Save();
                GameControl.gameControl.StartNewGame(false, 0);
            }
            if (ts.changePifu.Equals("true"))
            {
                //打开设置界面
                GameControl.gameControl.ShowUIOption();
            }
        }
        //打点
        Singleton<FireBaseStats>.Instance.SendEvent("click2",ts.daynum,ts.index);
    }
}

/// <summary>
/// Holds the seven fields parsed in CallBack; all stay null until a non-empty string arrives.
/// </summary>
public class TSEntity
{
    public string text;
    public string goWhere;
    public string game_text;
    public string cardNum;
    public string changePifu;
    public string daynum;
    public string index;
}
