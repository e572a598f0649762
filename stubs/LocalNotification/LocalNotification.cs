// Stand-in for the phone notification plugin (LocalNotification): keeps the pending notifications by id and logs them; no phone shows them.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public enum AndroidSmallIcon
    {
        Cat
    }

    public class Notification
    {
        public long DelaySeconds;
    }

    /// <summary>The notifications sent and not cancelled, by id (a device's list: it outlives a scene rebuild).</summary>
    public static readonly Dictionary<int, Notification> Pending = new Dictionary<int, Notification>();

    public static void SendNotification(int id, long delaySeconds, string title, string message,
        AndroidSmallIcon smallIcon, Texture2D bigIcon, bool sound = true, bool vibrate = true)
    {
        Pending[id] = new Notification { DelaySeconds = delaySeconds };
        Debug.Log("LocalNotification: send " + id + " in " + delaySeconds + " s: " + title + " / " + message);
    }

    public static void CancelNotification(int id)
    {
        Pending.Remove(id);
        Debug.Log("LocalNotification: cancel " + id);
    }

    public static void CancelAllNotifications()
    {
        Pending.Clear();
        Debug.Log("LocalNotification: cancel all");
    }
}
