/*
 * Schedules local Android notifications at launch and on request. Start checks Firebase
 * dependencies in the background and only logs an error when they are not available. It then calls
 * CancelAll and schedules a fresh set: a daily reward message at 9:00 on each of the next three
 * days, a come-back message at 9:00 two days out, and a daily challenge message at the next 10:00.
 * NotiHint takes an absolute time from its caller.
 */
using Assets.SimpleAndroidNotifications;
using Firebase;
using System;
using UnityEngine;

public class Notification : Singleton<Notification>
{
    const string APP_NAME = "Workshop: Paper Puzzle";
    const string DAILY_REWARD = "Wake up!! Workshop is open. Come and work hard.";
    const string COME_BACK = "Workshop miss you, comback pleaseeee";
    const string CHALLENGER = "Daily challenger has arrived. Solve it.";
    const string HINT = "Hints is full. Go and use it.";

    void Start()
    {
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            var dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {

            }
            else
            {
                Debug.LogError(String.Format(
                    "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
            }
        });

        NotificationManager.CancelAll();
        NotiDailyReward();
        NotiComeback();
        NotiDailyChallenger();
    }

    public int NotiHint(DateTime nextTime)
    {
        Debug.Log(nextTime);
        // The delay is the target time minus now, and the value returned by SendWithAppIcon is
        // passed back to the caller.
        return NotificationManager.SendWithAppIcon(nextTime - DateTime.Now, APP_NAME, HINT, Color.green, NotificationIcon.Bell);
    }

    void NotiDailyReward()
    {
        PostNotificationNext3Days(9, 0, APP_NAME, DAILY_REWARD);
    }

    void NotiComeback()
    {
        PostNotificationAfter2Days(9, 0, APP_NAME, COME_BACK);
    }

    void NotiDailyChallenger()
    {
        // Uses today at 10:00 while the hour is still before 10, otherwise tomorrow: at 10:30 the
        // delay is 23.5 hours, at 9:15 it is 45 minutes.
        var dt = DateTime.Now.Hour >= 10 ? DateTime.Now.AddDays(1) : DateTime.Now;
        dt = new DateTime(dt.Year, dt.Month, dt.Day, 10, 0, 0);
        NotificationManager.SendWithAppIcon(dt - DateTime.Now, APP_NAME, CHALLENGER, Color.green, NotificationIcon.Bell);
    }

    void PostNotificationNext3Days(int hour, int minute, string title, string message)
    {
        // The first message falls on the next occurrence of the given hour, and two more follow a
        // day apart each: with hour 9, a call at 14:00 schedules 9:00 on each of the next three
        // days.
        var dt = DateTime.Now.Hour >= hour ? DateTime.Now.AddDays(1) : DateTime.Now;
        dt = new DateTime(dt.Year, dt.Month, dt.Day, hour, minute, 0);
        NotificationManager.SendWithAppIcon(dt - DateTime.Now, title, message, Color.green, NotificationIcon.Bell);

        dt = dt.AddDays(1);
        NotificationManager.SendWithAppIcon(dt - DateTime.Now, title, message, Color.green, NotificationIcon.Bell);

        dt = dt.AddDays(1);
        NotificationManager.SendWithAppIcon(dt - DateTime.Now, title, message, Color.green, NotificationIcon.Bell);
    }

    void PostNotificationAfter2Days(int hour, int minute, string title, string message)
    {
        // Always two days from today at the given time, whatever the hour now.
        var dt = DateTime.Now.AddDays(2);
        // Example: called at 23:00, the message fires at 9:00 two days later, 34 hours away.
        dt = new DateTime(dt.Year, dt.Month, dt.Day, hour, minute, 0);
        NotificationManager.SendWithAppIcon(dt - DateTime.Now, title, message, Color.green, NotificationIcon.Bell);
    }
}
