// Stand-in for the UTNotifications plug-in's Manager (namespace UTNotifications): there is no device notification
// centre here; a local notification is written to the console instead of being shown.

namespace UTNotifications
{
    public class Manager
    {
        public static Manager Instance { get; } = new Manager();

        /// <summary>Returns whether the app was launched from a notification: never, here.</summary>
        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            return false;
        }

        public void PostLocalNotification(string title, string text, int id)
        {
            UnityEngine.Debug.Log("[UTNotifications] notification " + id + ": " + title + " - " + text);
        }
    }
}
