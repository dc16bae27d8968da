// Stand-in for the Facebook SDK (Facebook.Unity): Init succeeds, log-in grants the asked permissions to a
// local user, and share and app request print the dialog they would open, then answer their callbacks with a
// success result. Nothing goes online.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IResult { }
    public interface ILoginResult : IResult { }
    public interface IShareResult : IResult { }
    public interface IAppRequestResult : IResult { }

    internal class Result : ILoginResult, IShareResult, IAppRequestResult { }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        // The game is never hidden (no dialogs), so onHideUnity is not called.
        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            IsInitialized = true;
            onInitComplete();
        }

        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            AccessToken.CurrentAccessToken = new AccessToken { UserId = "local-user", Permissions = new List<string>(permissions) };
            callback(new Result());
        }

        public static void LogOut() => AccessToken.CurrentAccessToken = null;

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL,
            Action<IShareResult> callback)
        {
            UnityEngine.Runtime.Print("[facebook] share " + contentURL + ": " + contentDescription);
            callback(new Result());
        }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters,
            IEnumerable<string> excludeIds, int? maxRecipients, string data, string title,
            Action<IAppRequestResult> callback)
        {
            UnityEngine.Runtime.Print("[facebook] app request " + title + ": " + message);
            callback?.Invoke(new Result());
        }
    }
}
