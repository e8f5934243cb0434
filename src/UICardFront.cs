using UnityEngine;

/// <summary>
/// 牌面选择: style 0 ~ 7
/// </summary>
public class UICardFront : UIPicker
{
    protected override bool IsCurrent(int index)
    {
        return Singleton<GameSetting>.Instance.style == index;
    }

    protected override void Choose(int index)
    {
        Singleton<GameSetting>.Instance.style = index;
    }
}
