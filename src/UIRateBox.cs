using UnityEngine;

/// <summary>
/// 评分提示, 这里只剩 GameSetting.rateNotice 的默认值
/// </summary>
public class UIRateBox : MonoBehaviour
{
    public const int RATE_NOTICE_1 = 1;
}
