using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 工具函数
/// </summary>
public static class Utils
{
    /// <summary>
    /// 当前 Unix 时间(秒)
    /// </summary>
    public static int GetUnixTime()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    /// <summary>
    /// 和 Stats 一样的格式: 125 -> "02:05", 3725 -> "01:02:05"
    /// </summary>
    public static string FormatTime(int seconds)
    {
        int h = seconds / 3600;
        int m = seconds % 3600 / 60;
        int s = seconds % 60;
        if (h == 0)
        {
            return string.Format("{0:D2}:{1:D2}", m, s);
        }
        return string.Format("{0:D2}:{1:D2}:{2:D2}", h, m, s);
    }

    public static string GetLocalizationValue(string key)
    {
        return Localization.Get(key);
    }

    /// <summary>
    /// 延时调用, 用 StartCoroutine 启动
    /// </summary>
    public static IEnumerator DelayToInvokeDo(Action<object> action, object param, float delaySeconds)
    {
        yield return new WaitForSeconds(delaySeconds);
        action(param);
    }
}
