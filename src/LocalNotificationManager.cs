/*
 * Schedules and cancels the game's local notifications through LocalNotification, each with a
 * fixed id (1 daily, 2 unfinished game, 3 back to game) and a localized title and message. Each
 * Set method works out a delay in seconds and passes it to SetNotification, which turns it into a
 * TimeSpan. ClearNotification cancels one of these notifications by its id.
 */
using UnityEngine;
using System;

//------------------------------------------
// 本地通知管理器
//------------------------------------------

public class LocalNotificationManager
{
    public static int DailyNotice = 1;
    public static int UnfinishNotice = 2;
    public static int BackToGameNotice = 3;

    public LocalNotificationManager()
    {

    }

    //------------------------------------------
    // 清除某個通知
    //------------------------------------------

    public static void ClearNotification(int id)
    {
        LocalNotification.CancelNotification(id);
    }

    //------------------------------------------
    // 設置未完成的遊戲通知
    //------------------------------------------

    public static void SetUnfinishGameNotice()
    {
        // Fires 3600 seconds, which is one hour, after the call.
        SetNotification(UnfinishNotice, Utils.GetLocalizationValue(UIConstantString.GAME_NAME), 
            Utils.GetLocalizationValue(UIConstantString.NOTIFICATION_UNFINISH), 3600);
    }

    //------------------------------------------
    // 設置每天的遊戲通知
    //------------------------------------------

    public static void SetDailyGameNotice()
    {
        // 明天的12:00發通知
        DateTime tomorrow = DateTime.Now.AddDays(1);
        // Builds noon on the next calendar day. Example: called at 20:00, the span is 16 hours, so
        // 57,600 seconds are passed on.
        DateTime tomorrowNoon = new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day, 12, 0, 0);
        TimeSpan span = tomorrowNoon - DateTime.Now;

        // The (int) cast drops the fraction of a second left in the span.
        SetNotification(DailyNotice, Utils.GetLocalizationValue(UIConstantString.GAME_NAME),
            Utils.GetLocalizationValue(UIConstantString.NOTIFICATION_DAILY_GAME), (int)span.TotalSeconds);
    }

    //------------------------------------------
    // 設置3天後的遊戲通知
    //------------------------------------------
    public static void SetBackToGameNotice()
    {
        DateTime threeDayLater = DateTime.Now.AddDays(3);
        // threeDayLater was taken from an earlier DateTime.Now than this one, so the span is just
        // under three days and the cast gives at most 259,200 seconds.
        TimeSpan span = threeDayLater - DateTime.Now;

        // This notice reuses the daily notice's message text, but with its own id.
        SetNotification(BackToGameNotice, Utils.GetLocalizationValue(UIConstantString.GAME_NAME),
            Utils.GetLocalizationValue(UIConstantString.NOTIFICATION_DAILY_GAME), (int)span.TotalSeconds);
    }

    //------------------------------------------
    // 設置通知
    //------------------------------------------

    public static void SetNotification(int id, String title, String message, int seconds)
    {
        // A TimeSpan of zero hours, zero minutes and the given seconds, so values over 59 just
        // roll into minutes and hours.
        TimeSpan span = new TimeSpan(0, 0, seconds);
        LocalNotification.SendNotification(id, span, title, message);
    }
}
