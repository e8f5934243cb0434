/*
 * Tracks daily-game results as one JSON list of 31 ints per month, stored in GameSaveData under a
 * year_month key and cached in memory once loaded. Each entry is -1 for a day not yet played, or
 * the stored game index for that day. Every public query first loads the month from cache or
 * storage, and creates and saves an all -1 month when none is stored. An allTimeCrown counter is
 * loaded in Awake and is incremented and saved whenever a day goes from -1 to a stored index.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

//文件: DataDaily.cs
//功能: 负责管理接龙的每日一局模式的数据。

//说明: 月份的key使用"_"连接年和月。比如说"2017_10"这样的字符串表示的是2017年10月份。
public class DataDaily : Singleton<DataDaily>
{
    //缓存, key的格式为2017_10这种格式。
    private Dictionary<string, List<int>> cachedScores = new Dictionary<string, List<int>>();

    //总冠军数量
    public int allTimeCrown { get; private set; }

    //功能: 播放时将调用
    private void Awake()
    {
        // On first run the counter is saved as 0, so later launches find a stored value.
        string key = "allTimeCrown";
        string data = Singleton<GameSaveData>.Instance.Load(key);
        //从来没有保存过数据。
        if (string.IsNullOrEmpty(data))
        {
            allTimeCrown = 0;
            string jsonstr = JsonConvert.SerializeObject(allTimeCrown);
            Singleton<GameSaveData>.Instance.Save(key, jsonstr);
        }
        else
        {
            allTimeCrown = JsonConvert.DeserializeObject<int>(data);
        }
    }

    //功能: 初始化每年每月的数据。
    //时机: 该月没有数据的时候执行。
    private void InitMonthData(int year, int month)
    {
        // 创建数据
        List<int> score = new List<int>();
        // 31 slots cover any month; day d lives at index d-1, and unused days in shorter months
        // stay -1.
        for (int i = 0; i < 31; i++)
        {
            score.Add(-1); //-1 代表没玩
        }

        //将数据转化为字符串
        string jsonData = JsonConvert.SerializeObject(score);

        //生成key，写入字符串到内部数据。
        string key = GetKeyName(year, month);
        // The new month is saved to storage immediately as well as cached.
        Singleton<GameSaveData>.Instance.Save(key, jsonData);

        //写入内存
        cachedScores[key] = score;
    }

    //功能: 获得指定日期的关卡
    public int GetIndex(int year, int month, int day)
    {
        string key = GetKeyName(year, month);
        if (!CacheMonthData(year, month))
        {
            InitMonthData(year, month);
        }
        List<int> current = cachedScores[key];
        // Returns -1 for an unplayed day; day must be 1 to 31, or the index access throws.
        return current[day -1];
    }

    //功能: 生成key
    //参数: 年、月
    //返回: key
    private string GetKeyName(int year, int month)
    {
        // No zero padding is used: 2017 and 3 give 2017_3.
        return year + "_" + month;
    }

    //功能: 加载指定月的数据。
    private bool CacheMonthData(int year, int month)
    {
        string key = GetKeyName(year, month);
        //如果没有预先加载。
        if (! cachedScores.ContainsKey(key))
        {
            string jsonData = Singleton<GameSaveData>.Instance.Load(key);
            //在这个月里，从来没有保存过数据。
            if (string.IsNullOrEmpty(jsonData))
            {
                return false;
            }
            List<int>  score = JsonConvert.DeserializeObject<List<int>>(jsonData);
            //存储在缓存里
            cachedScores[key] = score;
        }
        return true;
    }

    //功能: 指定年月日，是否已经过了
    public bool Solved(int year, int month, int day)
    {
        if (!CacheMonthData(year, month))
        {
            InitMonthData(year, month);
        }

        string key = GetKeyName(year, month);
        List<int> data = cachedScores[key];
        return data[day - 1] != -1;
    }

    //功能: 保存今天的牌局序号。
    public void SetTodayIndex(int year, int month, int day, int index)
    {
        string key = GetKeyName(year, month);
        if (!CacheMonthData(year, month))
        {
            InitMonthData(year, month);
        }
        List<int> monthData = cachedScores[key];

        //之前是空的，现在可以+1了
        if (monthData[day-1] == -1)
        {
            IncreaseAndSaveAllTimeCrown();
        }
        monthData[day - 1] = index;

        //将数据转化为字符串
        string jsonData = JsonConvert.SerializeObject(monthData);

        //写入字符串到内部数据。
        Singleton<GameSaveData>.Instance.Save(key, jsonData);
    }

    //功能: 获得完成游戏的统计
    public int GetCompleteCount(int year, int month)
    {
        int rtn = 0;
        string key = GetKeyName(year, month);
        if (!CacheMonthData(year, month))
        {
            InitMonthData(year, month);
        }
        List<int> monthData = cachedScores[key];
        foreach(int temp in monthData)
        {
            // Counts every day with a stored index, including 0, since only -1 means unplayed.
            if (temp > -1)
            {
                rtn++;
            }
        }
        return rtn;
    }

    //功能: 让总冠军+1，并且回写
    private void IncreaseAndSaveAllTimeCrown()
    {
        allTimeCrown++;
        string key = "allTimeCrown";
        string jsonstr = JsonConvert.SerializeObject(allTimeCrown);
        Singleton<GameSaveData>.Instance.Save(key, jsonstr);
    }
}
