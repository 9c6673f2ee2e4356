/*
 * Connects Firebase Cloud Messaging to UTNotifications. Init subscribes to token and message
 * events and initializes the UTNotifications manager, logging any exception instead of passing it
 * on. A received message that did not come from opening a notification is reposted as a local
 * notification built from its "title", "text" and numeric "id" data fields.
 */
using UnityEngine;
using System;
using UTNotifications;

public class NotificationMng : MonoBehaviour
{
    public static NotificationMng Instance
    {
        get{ return s_instance;}
    }
    private static NotificationMng s_instance = new NotificationMng();

    public void Init()
    {
        try
        {  
            Firebase.Messaging.FirebaseMessaging.TokenReceived += OnTokenReceived;
            Firebase.Messaging.FirebaseMessaging.MessageReceived += OnMessageReceived;
            
            Manager _instance = Manager.Instance;
            bool _launchedFromNotification = _instance.Initialize(false, 0, false);
        }
        catch (Exception ex) 
        { 
            Debug.Log("NotificationMng init ex:" + ex);
        }
    }
    public void OnTokenReceived(object sender, Firebase.Messaging.TokenReceivedEventArgs token)
    {
        Debug.Log($"Received Registration Token: {token.Token}");
    }

    public void OnMessageReceived(object sender, Firebase.Messaging.MessageReceivedEventArgs e)
    {
        if (e.Message.NotificationOpened == false)
        {
            // int.Parse throws if the "id" field is not numeric, and the indexer throws if any of
            // the three keys is missing.
            Manager.Instance.PostLocalNotification(e.Message.Data["title"], e.Message.Data["text"], int.Parse(e.Message.Data["id"]));
        }
    }
}
