/*
 * Wraps the Facebook SDK for sign-in. Init starts the SDK and activates the app, SignInFacebook
 * asks for read permissions and reports the outcome with either the access token or the error
 * text, and SignOut logs out. SignInFacebook relies on the SDK being initialized first and fails
 * at once otherwise. AuthFacebook uses the token to build a Firebase credential.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class FacebookUtil
{
    public enum FACEBOOK_RESULT
    {
        Fail = 0,
        Success = 1,
        Cancel = 2
    };

    /// <summary>
    /// On a fresh start the callback runs later, once FB.Init completes. When the SDK is already
    /// initialized, the app is reactivated and the callback runs at once with false.
    /// </summary>
    public static void Init(System.Action<bool> action = null)
    {
        if (false == FB.IsInitialized)
        {
            FB.Init(() =>
            {
                if (FB.IsInitialized)
                {
                    FB.ActivateApp();
                    if (action != null)
                        action(true);
                }
                else
                {
                    if (action != null)
                        action(false);
                }
            },
            isGameShown =>
            {
                // Setting time scale to 0 stops scaled game time while the SDK reports the game as
                // hidden. Setting it to 1 resumes.
                UnityEngine.Time.timeScale = isGameShown ? 1 : 0;
            }
            );
        }
        else
        {
            FB.ActivateApp();
            if (action != null)
                action(false);
        }
    }


    public static void SignInFacebook(System.Action<FACEBOOK_RESULT, string> action)
    {
        if (false == FB.IsInitialized)
        {
            action(FACEBOOK_RESULT.Fail, "FB.init failed");
            return;
        }

        List<string> permissions = new List<string>();
        permissions.Add("public_profile");
        permissions.Add("email");

        FB.LogInWithReadPermissions(
            permissions,
            result =>
            {
                // The error and logged-in test runs before the cancel test. So any result with an
                // error, or with FB.IsLoggedIn false, is reported as Fail even if it was also
                // cancelled.
                if (null != result.Error || FB.IsLoggedIn == false)
                {
                    action(FACEBOOK_RESULT.Fail, result.Error);
                }
                else if (result.Cancelled)
                {
                    action(FACEBOOK_RESULT.Cancel, result.Error);
                }
                else
                { 
                    // On success the second argument is the token string. On Fail or Cancel it is
                    // the result's error text, which may be null.
                    var accessToken = AccessToken.CurrentAccessToken.TokenString;
                    action(FACEBOOK_RESULT.Success, accessToken);
                }
            }
        );
    }

    public static void SignOut()
    {
        FB.LogOut();
    }    
}
