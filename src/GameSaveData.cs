using UnityEngine;

/// <summary>
/// 存档读写, 数据放在 PlayerPrefs 里
/// </summary>
public class GameSaveData : Singleton<GameSaveData>
{
    public void Save(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 没存过的 key 返回空串
    /// </summary>
    public string Load(string key)
    {
        return PlayerPrefs.GetString(key, "");
    }

    public void Save<T>(string key, T value)
    {
        Save(key, value.ToString());
    }
}
