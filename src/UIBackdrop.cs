using UnityEngine;

/// <summary>
/// 背景选择: BG01 ~ BG04
/// </summary>
public class UIBackdrop : UIPicker
{
    string Backdrop(int index)
    {
        return "BG0" + (index + 1);
    }

    protected override bool IsCurrent(int index)
    {
        return Singleton<GameSetting>.Instance.backdrop == Backdrop(index);
    }

    protected override void Choose(int index)
    {
        Singleton<GameSetting>.Instance.backdrop = Backdrop(index);
    }
}
