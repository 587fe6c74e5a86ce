using System;
using System.Collections.Generic;

/// <summary>
/// The player's rematch notifications, fetched from the game server by CheckUpdate.
/// </summary>
public static class NotificationController
{
    private static List<Notification> notifications = new List<Notification>();

    public static List<Notification> Notifications
    {
        get { return notifications; }
    }

    public static int NewCount
    {
        get { return notifications.FindAll(n => n.isNew).Count; }
    }

    /// <summary>
    /// Refreshes Notifications from the server, then calls completed. Not yet connected to the
    /// server: nothing is fetched and completed is not called.
    /// </summary>
    public static void CheckUpdate(Action completed)
    {
    }

    public static void SetAllReaded()
    {
        foreach (var notification in notifications)
            notification.isNew = false;
    }

    /// <summary>
    /// Removes the notification locally (the server is not told yet).
    /// </summary>
    public static void Delete(int id)
    {
        notifications.RemoveAll(n => n.id == id);
    }
}
