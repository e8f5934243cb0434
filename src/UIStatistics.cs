using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 统计界面: 总计 / 单张 / 三张 三组数据
/// 每组 8 个 label: 局数, 胜局, 胜率, 连胜, 最佳步数, 最高分, 最佳用时, 累计得分
/// </summary>
public class UIStatistics : UIDialog
{
    public List<UILabel> totalLabels;
    public List<UILabel> draw1Labels;
    public List<UILabel> draw3Labels;
    public UIButton uiResetBtn;
    public UIButton uiCloseBtn;

    void Awake()
    {
        EventDelegate.Add(uiResetBtn.onClick, OnResetBtn);
        EventDelegate.Add(uiCloseBtn.onClick, OnCloseBtn);
    }

    protected override void OnShow()
    {
        Refresh();
    }

    void Refresh()
    {
        TotalStats totalStats = Singleton<TotalStats>.Instance;
        SetLabels(totalLabels, totalStats.GetTotalStats());
        SetLabels(draw1Labels, totalStats.GetDraw1Stats());
        SetLabels(draw3Labels, totalStats.GetDraw3Stats());
    }

    void SetLabels(List<UILabel> labels, TotalStats.Stats stats)
    {
        string[] values = {
            stats.gamePlayed.ToString(),
            stats.gameWon.ToString(),
            stats.WinPercentage(),
            stats.winningStreak.ToString(),
            stats.bestMoves.ToString(),
            stats.bestScore.ToString(),
            stats.BestTime(),
            stats.cumulativeScore.ToString()
        };
        for (int i = 0; i < labels.Count && i < values.Length; i++)
        {
            labels[i].text = values[i];
        }
    }

    void OnResetBtn()
    {
        Singleton<TotalStats>.Instance.ResetData();
        Refresh();
    }

    void OnCloseBtn()
    {
        OnClose();
    }
}
