/// <summary>
/// 多语言表(Resources/Localization.txt)里的 key
/// </summary>
public class UIConstantString
{
    public const string GAME_NAME = "GameName";
    public const string NOTIFICATION_UNFINISH = "NotificationUnfinish";
    public const string NOTIFICATION_DAILY_GAME = "NotificationDailyGame";
}
