/*
 * Keeps score statistics in GameSaveData under two keys. scoreDataList holds one entry for each
 * game recorded by SetTodayScore, newest first. day7Status holds seven daily entries that start on
 * the day of the last reset, each keeping the best score for its date. Awake loads both and resets
 * them when the seven-day table no longer fits today. Dates are "yyyy-M-d" strings compared by
 * equality, so every place that makes them must use the same format.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Newtonsoft.Json;

public class ScoreData
{
    public int score;
    public int moves;
    public int time;
    public string date;

    /// <summary>
    /// This method is declared without override.
    /// </summary>
    public string ToString()
    {
        return "ScoreData date = " + date + ", score = " + score;
    }
}

//------------------------------------------
// 分數統計
//------------------------------------------

public class ScoreStats : Singleton<ScoreStats>
{
    public List<ScoreData> scoreDataList = new List<ScoreData>();
    public List<ScoreData> day7Status = new List<ScoreData>();

    void Awake()
    {
        InitData();
    }

    //------------------------------------------
    // 返回當前天
    //------------------------------------------
    private string Today()
    {
        // Local time with unpadded month and day; the format must match the one in ResetData or
        // today is never found.
        return DateTime.Now.ToString("yyyy-M-d");
    }
    
    //--------------------------------------
    // 重置數據
    //--------------------------------------

    private void ResetData()
    {
        day7Status.Clear();
        // The table starts with today, so after a reset today is always entry 0.
        for (int i = 0; i < 7; i++)
        {
            DateTime nextDay = DateTime.Now.AddDays(i);
            ScoreData data = new ScoreData();
            data.date = nextDay.ToString("yyyy-M-d");
            data.score = 0;
            data.time = 0;
            data.moves = 0;
            day7Status.Add(data);
        }

        // 保存7天分數表
        string jsonFile = JsonConvert.SerializeObject(day7Status);
        GameSaveData.Instance.Save("day7Status", jsonFile);

        // A reset also erases every recorded game, not only the seven-day table.
        scoreDataList.Clear();
        // 保存本地數據文件
        string fileString = JsonConvert.SerializeObject(scoreDataList);
        GameSaveData.Instance.Save("scoreDataList", fileString);
    }
    
    //----------------------------------------
    // 初始化數據
    //----------------------------------------
    private void InitData()
    {
        // 取出7天分數表的數據
        string dataString = GameSaveData.Instance.Load("day7Status");
        if (string.IsNullOrEmpty(dataString))
        {
            // A missing table is rebuilt here, and the date check below then finds today at entry
            // 0.
            ResetData();
        }
        else
        {
            day7Status = JsonConvert.DeserializeObject<List<ScoreData>>(dataString);
        }

        // 判斷是否是昨天保存的數據
        string today = Today();
        bool found = false;
        bool shouldReset = false;
        // The scan stops at today's entry or at the first earlier entry with score 0. Example: a
        // table built three days ago whose first day scored 0 is reset even though today is in it;
        // if the days before today all scored, it is kept.
        for (int i = 0; i < day7Status.Count; i++)
        {
            if (day7Status[i].date == today)
            {
                found = true;
                break;
            }
            else if (day7Status[i].score == 0)
            {
                shouldReset = true;
                break;
            }
        }

        // 沒有找到當天的日期，則重置日期
        if (shouldReset || !found)
        {
            // Today missing from the table, for example seven or more days after the last reset,
            // starts a new table and empties the game list.
            ResetData();
        }
        else
        {
            // 取出本地數據文件的數據
            string dataString2 = GameSaveData.Instance.Load("scoreDataList");
            if (!string.IsNullOrEmpty(dataString2))
            {
                scoreDataList = JsonConvert.DeserializeObject<List<ScoreData>>(dataString2);
            }
        }
    }

    //----------------------------------------
    // 保存當日得分，如果高於7天分數表中當天的數據則覆蓋
    //----------------------------------------
    public void SetTodayScore(int score, int moves, int time)
    {
        string today = Today();

        ScoreData nowData = new ScoreData();
        nowData.date = today;
        nowData.moves = moves;
        nowData.score = score;
        nowData.time = time;

        // 總分數列表
        scoreDataList.Insert(0, nowData);

        // 保存數據到本地
        string fileString = JsonConvert.SerializeObject(scoreDataList);
        GameSaveData.Instance.Save("scoreDataList", fileString);

        // 與各天的數據進行比較
        for (int i = 0; i < day7Status.Count; i++)
        {
            // Only the score of today's entry is raised; moves and time stay as they were.
            // Example: stored 120 and new 150 gives 150 and a save, while a new 100 changes and
            // saves nothing.
            if (day7Status[i].date == today && score > day7Status[i].score)
            {
                day7Status[i].score = score;

                // 保存數據到本地
                string jsonFile = JsonConvert.SerializeObject(day7Status);
                GameSaveData.Instance.Save("day7Status", jsonFile);
                break;
            }
        }
    }

    //-------------------------------------------
    // 獲取今天的分數列表，從高到低排序
    //-------------------------------------------
    public List<ScoreData> GetTodayTopScore()
    {
        List<ScoreData> todayScoreList = new List<ScoreData>();
        string today = Today();
        // Because the list is newest first, today's games form its start, and the scan stops at
        // the first entry from another day.
        foreach (ScoreData data in scoreDataList)
        {
            if (data.date != today)
            {
                break;
            }
            todayScoreList.Add(data);
        }

        // 從高到低排序
        if (todayScoreList.Count > 0)
        {
            todayScoreList.Sort(delegate(ScoreData x, ScoreData y)
            {
                // Comparing y with x sorts highest first. Example: 80, 150 and 120 become 150, 120
                // and 80.
                return y.score.CompareTo(x.score);
            });
        }

        return todayScoreList;
    }

    //-------------------------------------------
    // 獲取7天內各天的分數列表，從高到低排序
    //-------------------------------------------
    public List<ScoreData> Get7DaysTopScore()
    {
        List<ScoreData> scoreList = new List<ScoreData>();

        if (day7Status.Count > 0)
        {
            // 複製7天狀態
            scoreList.AddRange(day7Status);

            // 從高到低排序
            scoreList.Sort(delegate(ScoreData x, ScoreData y)
            {
                return y.score.CompareTo(x.score);
            });
        }

        return scoreList;
    }

    //-------------------------------------------
    // 獲取今天的最高分
    //-------------------------------------------
    public ScoreData GetTodayHighScore()
    {
        string today = Today();
        foreach (ScoreData data in day7Status)
        {
            if (today == data.date)
            {
                // The live entry is returned, so changes to it change the stored table; null means
                // today is not in the table.
                return data;
            }
        }
        return null;
    }

    //-------------------------------------------
    // 獲取7天內各天的最高分數
    //-------------------------------------------
    public List<ScoreData> Get7DaysStatus()
    {
        // The live list in date order, starting with the reset day.
        return day7Status;
    }
}
