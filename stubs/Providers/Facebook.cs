// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): logs the device account in.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        internal AccessToken(string tokenString)
        {
            TokenString = tokenString;
        }
    }

    internal class LoginResult : ILoginResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
    }

    public static class FB
    {
        private static HideUnityDelegate onHideUnity;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>
        /// Always succeeds and calls onInitComplete right away.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            // onHideUnity is only stored and never called in this stub, while the real SDK calls
            // it when its dialogs cover and uncover the game.
            FB.onHideUnity = onHideUnity;
            IsInitialized = true;
            Debug.Log("FB.Init");
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            // Only writes a log line; the real SDK sends an app activation event to Facebook.
            Debug.Log("FB.ActivateApp");
        }

        /// <summary>
        /// Logs the device account in (token "facebook:" + account); fails when the SDK was not
        /// initialised or the device has no account.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var result = new LoginResult();
            if (IsInitialized == false)
            {
                result.Error = "Facebook SDK is not initialized";
            }
            else if (StandIns.DeviceAccount.HasAccount == false)
            {
                result.Error = "No Facebook account on the device";
            }
            else
            {
                string account = StandIns.DeviceAccount.Name;
                // The token is built from the account name instead of being issued by Facebook,
                // and the permissions are only logged, not asked for.
                AccessToken.CurrentAccessToken = new AccessToken("facebook:" + account);
                result.AccessToken = AccessToken.CurrentAccessToken;
                Debug.Log("FB.LogInWithReadPermissions: " + account + " (" + string.Join(", ", permissions ?? new string[0]) + ")");
            }

            if (result.Error != null)
            {
                Debug.Log("FB.LogInWithReadPermissions failed: " + result.Error);
            }
            if (callback != null)
            {
                // The callback runs before this method returns; the real SDK calls it later, after
                // its login dialog.
                callback(result);
            }
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            Debug.Log("FB.LogOut");
        }
    }
}
