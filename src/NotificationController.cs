using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's rematch notifications, fetched from the game server by CheckUpdate; reading and
/// deleting are told to the server too.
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
    /// Refreshes Notifications from the server, then calls completed; on failure the list stays as
    /// it was and completed is called all the same.
    /// </summary>
    public static void CheckUpdate(Action completed)
    {
        Server.Request("notifications", new Hashtable(), node =>
        {
            notifications = new List<Notification>(Array.ConvertAll(node.GetList("notifications"), Notification.FromJson));
            if (completed != null) completed();
        }, completed);
    }

    public static void SetAllReaded()
    {
        foreach (var notification in notifications)
            notification.isNew = false;
        Server.Request("notifications/read", new Hashtable(), null);
    }

    public static void Delete(int id)
    {
        notifications.RemoveAll(n => n.id == id);
        Server.Request("notifications/delete", new Hashtable { { "id", id } }, null);
    }
}
