/*
 * Runs a two-tab dialog that marks which of the last seven days have a winning score and lists
 * those scores. Awake turns each placeholder transform into a day marker or a history row. OnShow
 * fills them from ScoreStats.Get7DaysStatus and flags the best score. ShowUIDailyWinCrownAni opens
 * the dialog on tab 1, animates one newly earned marker, then refreshes through OnShow. Entry i of
 * each item list stands for the same day.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIDaily3 : UIDialog
{
    public UIButton uiTab1SelectedBtn;
    public UIButton uiTab2SelectedBtn;
    public UIButton uiTab1SelectBtn;
    public UIButton uiTab2SelectBtn;
    public UIButton uiConfirmBtn;

    public GameObject uiTab1ContentGo;
    public GameObject uiTab2ContentGo;

    public GameObject uiGetCrownGo;

    /// <summary>
    /// Placeholder parents; one item prefab is spawned under each, in list order.
    /// </summary>
    public List<Transform> uiDailyItemGoList;
    public List<Transform> uiDailyHistoryItemGoList;

    List<UIDaily3HistoryItem> dailyHistoryItemList;
    List<UIDaily3Item> dailyItemList;

    void Awake()
    {
        closeAniName = "AM_UI_TipBox_Close3";
        closeWait = 0.3f;

        EventDelegate.Add(uiTab1SelectedBtn.onClick, OnTab1SelectedBtn);
        EventDelegate.Add(uiTab2SelectedBtn.onClick, OnTab2SelectedBtn);
        EventDelegate.Add(uiTab1SelectBtn.onClick, OnTab1SelectBtn);
        EventDelegate.Add(uiTab2SelectBtn.onClick, OnTab2SelectBtn);
        EventDelegate.Add(uiConfirmBtn.onClick, OnConfirmBtn);

        dailyItemList = new List<UIDaily3Item>();
        // Day labels count from 1, so the marker at index 0 reads "1"; every marker starts undone.
        for(int i = 0; i < uiDailyItemGoList.Count; i++)
        {
            UIDaily3Item item = UIDaily3Item.Create(uiDailyItemGoList[i], i + 1);
            item.SetState(false);
            dailyItemList.Add(item);
        }

        dailyHistoryItemList = new List<UIDaily3HistoryItem>();
        // Rows start with "--" placeholders; even indices (0, 2, 4, ...) show the background,
        // giving alternating rows.
        for(int i = 0; i < uiDailyHistoryItemGoList.Count; i++)
        {
            UIDaily3HistoryItem item = UIDaily3HistoryItem.Create(uiDailyHistoryItemGoList[i], i + 1, "--", "--", false, (i % 2 == 0));
            dailyHistoryItemList.Add(item);
        }
    }

    void Start()
    {
        OnTab1SelectBtn();
    }

    protected override void OnShow()
    {
        List<ScoreData> dataList = Singleton<ScoreStats>.Instance.Get7DaysStatus();

        UIDaily3HistoryItem bestItem = null;
        int maxScore = 0;

        // Only as many days as there are markers are shown; extra entries in dataList are ignored.
        for (int i = 0; i < dataList.Count; i++)
        {
            if(i >= dailyItemList.Count)
            {
                break;
            }

            UIDaily3Item item = dailyItemList[i];
            UIDaily3HistoryItem historyItem = dailyHistoryItemList[i];
            // Clears any icon left by an earlier call, so only this call's best row ends up
            // flagged.
            historyItem.ShowIcon(false);

            ScoreData scoreData = dataList[i];
            if(scoreData.score > 0)
            {
                item.SetState(true);
                historyItem.SetData(scoreData.date, scoreData.score.ToString());
                // Strict > keeps the earliest day on ties: scores 50, 80, 80 flag the second row.
                if(bestItem == null || scoreData.score > maxScore)
                {
                    bestItem = historyItem;
                    maxScore = scoreData.score;
                }
            }
        }

        if(bestItem != null)
        {
            bestItem.ShowIcon(true);
        }
    }

    public void ShowUIDailyWinCrownAni(int dailyStatus)
    {
        gameObject.SetActive(true);

        OnTab1SelectBtn();

        StartCoroutine(DoShowUIDailyWinCrownAni(dailyStatus));
    }

    IEnumerator DoShowUIDailyWinCrownAni(int dailyStatus)
    {
        // The first wait lets the dialog appear before the marker animates. The second lets the
        // done animation play before OnShow redraws every marker. dailyStatus must be a valid
        // index into dailyItemList.
        yield return new WaitForSeconds(0.5f);

        dailyItemList[dailyStatus].PlayDoneAni();

        yield return new WaitForSeconds(1f);

        OnShow();

        uiGetCrownGo.SetActive(false);
    }

    void OnTab1SelectedBtn()
    {

    }

    void OnTab2SelectedBtn()
    {

    }

    /// <summary>
    /// Tab buttons come in pairs: the Selected variant shows for the active tab and the Select
    /// variant for the other, so each click swaps both pairs and the content panels together.
    /// </summary>
    void OnTab1SelectBtn()
    {
        uiTab1SelectedBtn.gameObject.SetActive(true);
        uiTab1SelectBtn.gameObject.SetActive(false);
        uiTab2SelectedBtn.gameObject.SetActive(false);
        uiTab2SelectBtn.gameObject.SetActive(true);

        uiTab1ContentGo.SetActive(true);
        uiTab2ContentGo.SetActive(false);
    }

    void OnTab2SelectBtn()
    {
        uiTab2SelectedBtn.gameObject.SetActive(true);
        uiTab2SelectBtn.gameObject.SetActive(false);
        uiTab1SelectedBtn.gameObject.SetActive(false);
        uiTab1SelectBtn.gameObject.SetActive(true);

        uiTab2ContentGo.SetActive(true);
        uiTab1ContentGo.SetActive(false);
    }

    void OnConfirmBtn()
    {
        OnClose();
    }

    void OnClose()
    {
        base.OnClose();
    }
}
