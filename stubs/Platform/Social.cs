// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms): no platform account here, so
// the local user is not signed in and authentication answers false.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        void Authenticate(Action<bool> callback);
    }

    class LocalUser : ILocalUser
    {
        public bool authenticated { get { return false; } }
        public string userName { get { return string.Empty; } }
        public string id { get { return string.Empty; } }
        public void Authenticate(Action<bool> callback) { callback(false); }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();
        public static void ShowAchievementsUI() { }
    }
}
