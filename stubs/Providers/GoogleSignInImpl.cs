// Stand-in for the Google Sign-In Unity plugin's native side (namespace Google.Impl): no native library
// exists here, so the GoogleSignIn_… functions are managed code over StandIns.DeviceAccount, and handles
// are keys into a table of managed objects.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

namespace Google.Impl
{
    internal interface FutureAPIImpl<T>
    {
        bool Pending { get; }
        T Result { get; }
        GoogleSignInStatusCode Status { get; }
    }

    internal class BaseObject : IDisposable
    {
        private HandleRef selfPtr;

        public BaseObject(IntPtr ptr)
        {
            selfPtr = new HandleRef(this, ptr);
        }

        public HandleRef SelfPtr()
        {
            if (selfPtr.Handle == IntPtr.Zero)
            {
                throw new InvalidOperationException("Attempted to use an object that was already disposed.");
            }
            return selfPtr;
        }

        public virtual void Dispose()
        {
            selfPtr = new HandleRef(this, IntPtr.Zero);
        }

        /// <summary>
        /// Calls the getter once with no buffer to learn the size, then with a buffer of that size,
        /// and returns the bytes as UTF-8 text.
        /// </summary>
        internal static string OutParamsToString(Func<byte[], UIntPtr, UIntPtr> outMethod)
        {
            int size = (int)outMethod(null, UIntPtr.Zero).ToUInt32();
            if (size <= 0)
            {
                return string.Empty;
            }

            byte[] buffer = new byte[size];
            outMethod(buffer, new UIntPtr((uint)size));
            return Encoding.UTF8.GetString(buffer, 0, size);
        }
    }

    internal static class GoogleSignInImpl
    {
        /// <summary>
        /// A sign-in in progress: pending until it has been polled once, then done with a status.
        /// </summary>
        private class SignInFuture
        {
            public int Polls;
            public int Status;
            public IntPtr User;
        }

        private class SignedInUser
        {
            public string DisplayName, Email, FamilyName, GivenName, IdToken, AuthCode, ImageUrl, UserId;
        }

        private static Dictionary<long, object> handles;
        private static long nextHandle;

        private static Dictionary<long, object> Handles
        {
            get
            {
                if (handles == null)
                {
                    handles = new Dictionary<long, object>();
                }
                return handles;
            }
        }

        private static IntPtr Add(object target)
        {
            nextHandle++;
            Handles[nextHandle] = target;
            return new IntPtr(nextHandle);
        }

        private static T Get<T>(HandleRef self) where T : class
        {
            object target;
            Handles.TryGetValue(self.Handle.ToInt64(), out target);
            return target as T;
        }

        /// <summary>
        /// Starts signing in the device account and returns the future's handle.
        /// </summary>
        internal static IntPtr GoogleSignIn_SignIn(GoogleSignInConfiguration configuration)
        {
            var future = new SignInFuture();
            if (StandIns.DeviceAccount.HasAccount == false)
            {
                Debug.Log("GoogleSignIn: no account on the device");
                // A device without an account fails at once with InvalidAccount, but the future
                // still reads as pending on its first poll.
                future.Status = (int)GoogleSignInStatusCode.InvalidAccount;
                return Add(future);
            }

            // No Google service is contacted: every user field comes from the account name, and
            // the configuration's WebClientId and UseGameSignIn are ignored.
            string account = StandIns.DeviceAccount.Name;
            bool requestIdToken = configuration != null && configuration.RequestIdToken;
            int at = account.IndexOf('@');
            var user = new SignedInUser
            {
                DisplayName = account,
                Email = account,
                GivenName = at > 0 ? account.Substring(0, at) : account,
                FamilyName = string.Empty,
                IdToken = requestIdToken ? "google:" + account : string.Empty,
                AuthCode = string.Empty,
                ImageUrl = string.Empty,
                UserId = "google-" + account,
            };
            Debug.Log("GoogleSignIn: signing in " + account);
            future.Status = (int)GoogleSignInStatusCode.Success;
            future.User = Add(user);
            return Add(future);
        }

        internal static void GoogleSignIn_SignOut()
        {
            // Only writes a log line; nothing is cleared, so a later sign-in succeeds again
            // without asking.
            Debug.Log("GoogleSignIn: signed out");
        }

        internal static void GoogleSignIn_DisposeFuture(HandleRef self)
        {
            SignInFuture future = Get<SignInFuture>(self);
            if (future != null && future.User != IntPtr.Zero)
            {
                Handles.Remove(future.User.ToInt64());
            }
            Handles.Remove(self.Handle.ToInt64());
        }

        internal static bool GoogleSignIn_Pending(HandleRef self)
        {
            SignInFuture future = Get<SignInFuture>(self);
            // Pending only on the first poll and done from the second, so a polling loop finishes
            // one step later; the real plugin stays pending until the user ends the sign-in flow.
            future.Polls++;
            return future.Polls <= 1;
        }

        internal static int GoogleSignIn_Status(HandleRef self)
        {
            return Get<SignInFuture>(self).Status;
        }

        internal static IntPtr GoogleSignIn_Result(HandleRef self)
        {
            return Get<SignInFuture>(self).User;
        }

        internal static UIntPtr GoogleSignIn_GetDisplayName(HandleRef self, byte[] out_string, UIntPtr out_size)
        {
            return CopyOut(Get<SignedInUser>(self).DisplayName, out_string, out_size);
        }

        internal static UIntPtr GoogleSignIn_GetEmail(HandleRef self, byte[] out_string, UIntPtr out_size)
        {
            return CopyOut(Get<SignedInUser>(self).Email, out_string, out_size);
        }

        internal static UIntPtr GoogleSignIn_GetFamilyName(HandleRef self, byte[] out_string, UIntPtr out_size)
        {
            return CopyOut(Get<SignedInUser>(self).FamilyName, out_string, out_size);
        }

        internal static UIntPtr GoogleSignIn_GetGivenName(HandleRef self, byte[] out_string, UIntPtr out_size)
        {
            return CopyOut(Get<SignedInUser>(self).GivenName, out_string, out_size);
        }

        internal static UIntPtr GoogleSignIn_GetIdToken(HandleRef self, byte[] out_string, UIntPtr out_size)
        {
            return CopyOut(Get<SignedInUser>(self).IdToken, out_string, out_size);
        }

        internal static UIntPtr GoogleSignIn_GetServerAuthCode(HandleRef self, byte[] out_string, UIntPtr out_size)
        {
            return CopyOut(Get<SignedInUser>(self).AuthCode, out_string, out_size);
        }

        internal static UIntPtr GoogleSignIn_GetImageUrl(HandleRef self, byte[] out_string, UIntPtr out_size)
        {
            return CopyOut(Get<SignedInUser>(self).ImageUrl, out_string, out_size);
        }

        internal static UIntPtr GoogleSignIn_GetUserId(HandleRef self, byte[] out_string, UIntPtr out_size)
        {
            return CopyOut(Get<SignedInUser>(self).UserId, out_string, out_size);
        }

        /// <summary>
        /// Returns the UTF-8 size of value and, when a buffer is given, copies as much as fits.
        /// </summary>
        private static UIntPtr CopyOut(string value, byte[] out_string, UIntPtr out_size)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            if (out_string != null)
            {
                int n = Math.Min(bytes.Length, Math.Min(out_string.Length, (int)out_size.ToUInt32()));
                Array.Copy(bytes, out_string, n);
            }
            return new UIntPtr((uint)bytes.Length);
        }
    }
}
