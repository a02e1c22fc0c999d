// Stand-in for the Google Sign-In Unity plugin (namespace Google): the public API over the managed GoogleSignInImpl.
using System;
using System.Collections;
using System.Threading.Tasks;
using Google.Impl;
using UnityEngine;

namespace Google
{
    public class GoogleSignInConfiguration
    {
        public string WebClientId;
        public bool RequestIdToken;
        public bool UseGameSignIn;
    }

    public class GoogleSignInUser
    {
        public string DisplayName { get; set; }
        public string Email { get; set; }
        public string FamilyName { get; set; }
        public string GivenName { get; set; }
        public string IdToken { get; set; }
        public string AuthCode { get; set; }
        public Uri ImageUrl { get; set; }
        public string UserId { get; set; }
    }

    /// <summary>
    /// Status codes of a sign-in future; NativeFuture casts the native int to this enum.
    /// </summary>
    public enum GoogleSignInStatusCode
    {
        SuccessCache = -1,
        Success = 0,
        InvalidAccount = 5,
        NetworkError = 7,
        InternalError = 8,
        DeveloperError = 10,
        Error = 13,
        Interrupted = 14,
        Timeout = 15,
        Canceled = 16,
    }

    public class GoogleSignIn
    {
        private static GoogleSignIn _defaultInstance;

        public static GoogleSignInConfiguration Configuration { get; set; }

        public static GoogleSignIn DefaultInstance
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new GoogleSignIn();
                }
                return _defaultInstance;
            }
        }

        /// <summary>
        /// Starts a sign-in future and polls it from a coroutine on SignInHelperObject until it is
        /// no longer pending, as the plugin does.
        /// </summary>
        public Task<GoogleSignInUser> SignIn()
        {
            var tcs = new TaskCompletionSource<GoogleSignInUser>();
            // Only RequestIdToken of the configuration is read in this stub, so WebClientId and
            // UseGameSignIn change nothing, unlike the real plugin.
            NativeFuture future = new NativeFuture(GoogleSignInImpl.GoogleSignIn_SignIn(Configuration));
            SignInHelperObject.Instance.StartCoroutine(WaitForResult(future, tcs));
            return tcs.Task;
        }

        public void SignOut()
        {
            // Only writes a log line; the real plugin signs the account out of the app.
            GoogleSignInImpl.GoogleSignIn_SignOut();
        }

        private static IEnumerator WaitForResult(NativeFuture future, TaskCompletionSource<GoogleSignInUser> tcs)
        {
            while (future.Pending)
            {
                yield return null;
            }

            GoogleSignInStatusCode status = future.Status;
            if (status == GoogleSignInStatusCode.Success || status == GoogleSignInStatusCode.SuccessCache)
            {
                tcs.SetResult(future.Result);
            }
            else if (status == GoogleSignInStatusCode.Canceled)
            {
                tcs.SetCanceled();
            }
            else
            {
                tcs.SetException(new GoogleSignIn.SignInException(status));
            }

            future.Dispose();
        }

        public class SignInException : Exception
        {
            public GoogleSignInStatusCode Status { get; private set; }

            public SignInException(GoogleSignInStatusCode status) : base("Google sign-in failed: " + status)
            {
                Status = status;
            }
        }
    }
}
