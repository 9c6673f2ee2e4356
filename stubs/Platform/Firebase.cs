// Stand-in for Firebase for Unity (Firebase.Analytics, Firebase.Messaging): analytics events are accepted and logged
// to the console; no messaging service is reachable, so no token or message ever arrives.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly object value;
        /// <summary>
        /// Firebase's Parameter also has a double-valued constructor, which this stub lacks, so
        /// fractional values cannot be passed here.
        /// </summary>
        public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { name = parameterName; value = parameterValue; }
        public override string ToString() { return name + "=" + value; }
    }

    public static class FirebaseAnalytics
    {
        public const string EventJoinGroup = "join_group";
        public const string EventLevelUp = "level_up";
        public const string EventLogin = "login";
        public const string EventTutorialBegin = "tutorial_begin";
        public const string EventTutorialComplete = "tutorial_complete";
        public const string ParameterCharacter = "character";
        public const string ParameterGroupId = "group_id";
        public const string ParameterLevel = "level";

        static string userId;

        public static void SetUserId(string id)
        {
            userId = id;
            UnityEngine.Debug.Log("[Firebase.Analytics] user id " + id);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            UnityEngine.Debug.Log("[Firebase.Analytics] event " + name + " user=" + userId + " " + string.Join(", ", parameters.Select(p => p.ToString())));
        }
    }
}

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; private set; }
    }

    public class FirebaseMessage
    {
        public bool NotificationOpened { get; private set; }
        public IDictionary<string, string> Data { get; } = new Dictionary<string, string>();
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; private set; }
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
    }
}
