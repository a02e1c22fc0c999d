// Stand-in for Twitter Kit for Unity (namespace TwitterKit.Unity): logs the device account in.
using System;
using UnityEngine;

namespace TwitterKit.Unity
{
    public class TwitterAuthToken
    {
        public string token;
        public string secret;
    }

    public class TwitterSession
    {
        public string userName;
        public TwitterAuthToken authToken;
    }

    public class ApiError
    {
        public string message;
    }

    public class Twitter
    {
        private static bool initialized;

        /// <summary>
        /// The session of the last successful LogIn, or null.
        /// </summary>
        public static TwitterSession Session { get; private set; }

        public static void AwakeInit()
        {
        }

        public static void Init()
        {
            initialized = true;
            Debug.Log("Twitter.Init");
        }

        /// <summary>
        /// Logs the device account in (token "twitter:" + account, secret "twitter-secret:" +
        /// account); fails when Init has not run or the device has no account.
        /// </summary>
        public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
        {
            if (initialized == false || StandIns.DeviceAccount.HasAccount == false)
            {
                var error = new ApiError
                {
                    message = initialized ? "No Twitter account on the device" : "Twitter is not initialized",
                };
                Debug.Log("Twitter.LogIn failed: " + error.message);
                failureCallback(error);
                return;
            }

            string account = StandIns.DeviceAccount.Name;
            Session = new TwitterSession
            {
                userName = account,
                authToken = new TwitterAuthToken { token = "twitter:" + account, secret = "twitter-secret:" + account },
            };
            Debug.Log("Twitter.LogIn: " + account);
            successCallback(Session);
        }
    }
}
