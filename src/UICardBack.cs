using UnityEngine;

/// <summary>
/// 牌背选择: Card-Back-BG-01 ...
/// </summary>
public class UICardBack : UIPicker
{
    string CardBack(int index)
    {
        return string.Format("Card-Back-BG-{0:D2}", index + 1);
    }

    protected override bool IsCurrent(int index)
    {
        return Singleton<GameSetting>.Instance.cardback == CardBack(index);
    }

    protected override void Choose(int index)
    {
        Singleton<GameSetting>.Instance.cardback = CardBack(index);
    }
}
