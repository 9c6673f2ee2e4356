// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the SDK initializes, but no Facebook account is here, so
// a login comes back cancelled and the user is never logged in; Graph API calls answer an error.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST }

    public interface IResult { IDictionary<string, object> ResultDictionary { get; } }
    public interface IGraphResult : IResult { }
    public interface ILoginResult : IResult { }

    // An answer without data: a cancelled login, or a Graph call refused for want of a login.
    class Result : IGraphResult, ILoginResult
    {
        public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
    }

    public class AccessToken
    {
        // Nobody logs in here, so there is never a current token.
        public static AccessToken CurrentAccessToken { get { return null; } }
        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp() { }
        public static void LogOut() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (callback != null) callback(new Result());
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (callback != null) callback(new Result());
        }
    }
}
