using UnityEngine;

/// <summary>
/// 语言选择, 顺序同 Localization.knownLanguages
/// </summary>
public class UISelectLanguage : UIPicker
{
    protected override bool IsCurrent(int index)
    {
        return Localization.knownLanguages[index] == Localization.language;
    }

    protected override void Choose(int index)
    {
        string language = Localization.knownLanguages[index];
        Localization.language = language;
        Singleton<GameSetting>.Instance.language = language;
    }
}
