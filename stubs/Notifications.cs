// Stand-in for the Simple Android Notifications plug-in: keeps the schedule of local notifications
// and prints when each will fire.
using UnityEngine;

namespace Assets.SimpleAndroidNotifications;

public enum NotificationIcon
{
    Bell
}

public static class NotificationManager
{
    static int _lastId;

    public static readonly List<(DateTime Time, string Title, string Message)> Scheduled = new();

    public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
    {
        var time = DateTime.Now + delay;
        Scheduled.Add((time, title, message));
        Console.WriteLine($"Notification at {time:yyyy-MM-dd HH:mm}: {message}");
        return ++_lastId;
    }

    public static void CancelAll() => Scheduled.Clear();
}
