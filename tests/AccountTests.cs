// Signing in and out from the home screen, e-mail accounts, and where progress is kept.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests : GameTest
{
    static SignInState.SignInType SignType
    {
        get { return FirebaseUtil.I.auth.state.SignType; }
    }

    static string Message()
    {
        return PopupManager.I.popupMessage.Message.text;
    }

    void CreateEmailAccount(string name, string email, string passwd)
    {
        Do("click OnUISignInPopup", "click OnUILoginEmailPopup", "click OnUICreateEmailAccountPopup",
            "type PopupEmailCreate.Name " + name, "type PopupEmailCreate.Email " + email,
            "type PopupEmailCreate.Passwd " + passwd, "click OnUICreateEmail");
    }

    void EmailSignIn(string email, string passwd)
    {
        Do("type PopupEmailLogin.Email " + email, "type PopupEmailLogin.Passwd " + passwd, "click OnUIEmailSignIn");
    }

    void SignOut()
    {
        Do("click OnUISettingClick", "click OnUISignOut", "click PopupConfirm.OnUIConfirm");
    }

    [Theory]
    [InlineData("OnUILoginGoogle", SignInState.SignInType.Google, "player@example.com")]
    [InlineData("OnUILoginGooglePlay", SignInState.SignInType.GooglePlay, "player@example.com")]
    [InlineData("OnUILoginFacebook", SignInState.SignInType.Facebook, "player@example.com")]
    [InlineData("OnUILoginTwitter", SignInState.SignInType.Twitter, "player@example.com")]
    [InlineData("OnUILoginAnonymous", SignInState.SignInType.Anonymous, "Guest")]
    public void SignInFromLoginPopup(string handler, SignInState.SignInType type, string name)
    {
        StartHome();
        Assert.IsType<MyDatabaseLocal>(LevelUtil.I.MyDatabase);
        Do("click OnUISignInPopup", "click " + handler);
        Assert.Equal(type, SignType);
        Assert.Equal(name, FirebaseUtil.I.auth.GetDisplayName());
        Assert.Equal("PopupMessage", TopPopup());
        Assert.Equal("You are signed in.", Message());
        Assert.IsType<MyDatabaseRemote>(LevelUtil.I.MyDatabase);
    }

    [Fact]
    public void SignInFailsWithoutDeviceAccount()
    {
        StartHome();
        StandIns.DeviceAccount.Name = "";
        try
        {
            Do("click OnUISignInPopup", "click OnUILoginGoogle");
        }
        finally
        {
            StandIns.DeviceAccount.Name = null;
        }
        Assert.StartsWith("Sign-in failed.", Message());
        Assert.Equal("PopupMessage", TopPopup());
        Assert.Equal(SignInState.SignInType.SignOut, SignType);
        Assert.IsType<MyDatabaseLocal>(LevelUtil.I.MyDatabase);
    }

    [Fact]
    public void EmailAccountCreationSignsIn()
    {
        StartHome();
        CreateEmailAccount("Ann", "ann@example.com", "secret1");
        Assert.Equal(SignInState.SignInType.Email, SignType);
        Assert.Equal("Ann", FirebaseUtil.I.auth.GetDisplayName());
        Assert.Equal("ann@example.com", FirebaseUtil.I.auth.GetEmail());
        Assert.Equal("Your e-mail account has been created.", Message());
    }

    [Fact]
    public void NewEmailAccountPlaysOnTheCloudDatabase()
    {
        StartHome();
        CreateEmailAccount("Ann", "ann@example.com", "secret1");
        Assert.IsType<MyDatabaseRemote>(LevelUtil.I.MyDatabase);
    }

    [Fact]
    public void EmailSignInNeedsTheRightPassword()
    {
        StartHome();
        CreateEmailAccount("Ann", "ann@example.com", "secret1");
        SignOut();
        Do("click OnUISignInPopup", "click OnUILoginEmailPopup");
        EmailSignIn("ann@example.com", "wrong-password");
        Assert.StartsWith("Sign-in failed.", Message());
        Assert.Equal(SignInState.SignInType.SignOut, SignType);

        Do("click PopupManager.HidePopup PopupMessage");
        EmailSignIn("ann@example.com", "secret1");
        Assert.Equal(SignInState.SignInType.Email, SignType);
        Assert.Equal("You are signed in.", Message());
        Assert.IsType<MyDatabaseRemote>(LevelUtil.I.MyDatabase);
    }

    [Fact]
    public void EmailSignInAsksForEmptyFields()
    {
        StartHome();
        Do("click OnUISignInPopup", "click OnUILoginEmailPopup", "click OnUIEmailSignIn");
        Assert.Equal("Please enter your e-mail address.", Message());
        Do("click PopupManager.HidePopup PopupMessage", "type PopupEmailLogin.Email ann@example.com", "click OnUIEmailSignIn");
        Assert.Equal("Please enter your password.", Message());
        Assert.Equal(SignInState.SignInType.SignOut, SignType);
    }

    [Fact]
    public void LoginPopupUsableAfterEmptyFieldMessage()
    {
        StartHome();
        Do("click OnUISignInPopup", "click OnUILoginEmailPopup", "click OnUIEmailSignIn",
            "click PopupManager.HidePopup PopupMessage", "click PopupManager.HidePopup PopupEmailLogin");
        Assert.Equal("PopupLogin", TopPopup());
        Assert.True(Object("LoginCloseButton").GetComponent<Button>().interactable);
        Do("click GoogleButton.OnUILoginGoogle");
        Assert.Equal(SignInState.SignInType.Google, SignType);
    }

    [Fact]
    public void PasswordResetMailsKnownAddressesOnly()
    {
        StartHome();
        CreateEmailAccount("Ann", "ann@example.com", "secret1");
        Do("click OnUISignInPopup", "click OnUILoginEmailPopup", "type PopupEmailLogin.Email ann@example.com",
            "click OnUIForgetPasswdPopup");
        Assert.Equal("ann@example.com", PopupManager.I.PeekPopup().GetComponent<PopupEmailReset>().Email.text);
        Do("click OnUIResetEmail");
        Assert.Equal("PopupEmailResetResult", TopPopup());
        Assert.Equal("A password reset e-mail was sent to ann@example.com.", PopupManager.I.PeekPopup().GetComponent<PopupEmailResetResult>().Message.text);

        Do("click PopupManager.HidePopup PopupEmailResetResult", "click OnUIForgetPasswdPopup",
            "type PopupEmailReset.Email nobody@example.com", "click OnUIResetEmail");
        Assert.StartsWith("Failed. Please try again.", Message());
        Assert.Equal("PopupMessage", TopPopup());
    }

    [Fact]
    public void SignOutAfterConfirm()
    {
        StartHome();
        Do("click OnUISignInPopup", "click OnUILoginGoogle", "click OnUISettingClick", "click OnUISignOut");
        Assert.Equal("PopupConfirm", TopPopup());
        Assert.Equal("Sign out?", PopupManager.I.popupConfirm.Message.text);
        Assert.Equal(SignInState.SignInType.Google, SignType);

        Do("click PopupConfirm.OnUIConfirm");
        Assert.Equal(SignInState.SignInType.SignOut, SignType);
        Assert.Null(FirebaseUtil.I.auth.GetCurrentUser());
        Assert.Equal("You have signed out.", Message());
        Assert.IsType<MyDatabaseLocal>(LevelUtil.I.MyDatabase);
    }

    [Fact]
    public void DeletedEmailAccountCannotSignIn()
    {
        StartHome();
        CreateEmailAccount("Ann", "ann@example.com", "secret1");
        Do("click OnUISettingClick");
        Assert.True(Object("DeleteAccountButton").activeInHierarchy);
        Do("click OnUIDeleteAccount");
        Assert.Equal("Delete your account? Your progress will be lost.", PopupManager.I.popupConfirm.Message.text);
        Do("click PopupConfirm.OnUIConfirm");
        Assert.Equal("Your account has been deleted.", Message());
        Assert.Equal(SignInState.SignInType.SignOut, SignType);

        Do("click OnUISignInPopup", "click OnUILoginEmailPopup");
        EmailSignIn("ann@example.com", "secret1");
        Assert.StartsWith("Sign-in failed.", Message());
        Assert.Equal(SignInState.SignInType.SignOut, SignType);
    }

    [Fact]
    public void DeletedAccountPlaysOnLocalProgress()
    {
        StartHome();
        CreateEmailAccount("Ann", "ann@example.com", "secret1");
        SignOut();
        Do("click OnUISignInPopup", "click OnUILoginEmailPopup");
        EmailSignIn("ann@example.com", "secret1");
        Do("click OnUISettingClick", "click OnUIDeleteAccount", "click PopupConfirm.OnUIConfirm");
        Assert.IsType<MyDatabaseLocal>(LevelUtil.I.MyDatabase);
        Do("click OnUIAddPoint", "click OnUIRewardAdStart");
        Assert.Equal(300, LevelUtil.I.MyDatabase.Point);
    }

    [Fact]
    public void ProgressKeptInTheCloudWhileSignedIn()
    {
        StartHome();
        Do("click OnUISignInPopup", "click OnUILoginGoogle", "click OnUIAddPoint", "click OnUIRewardAdStart");
        Assert.Equal(300, LevelUtil.I.MyDatabase.Point);

        Start();
        Assert.Equal(SignInState.SignInType.Google, SignType);
        Assert.IsType<MyDatabaseRemote>(LevelUtil.I.MyDatabase);
        Assert.Equal(300, LevelUtil.I.MyDatabase.Point);
        Assert.Equal(100, EncryptedPlayerPrefs.GetInt("Point", 100));

        SignOut();
        Assert.IsType<MyDatabaseLocal>(LevelUtil.I.MyDatabase);
        Assert.Equal(100, LevelUtil.I.MyDatabase.Point);
    }

    [Fact]
    public void AchievementsAndLeaderboardAfterGooglePlaySignIn()
    {
        StartHome();
        Do("click OnUISettingClick");
        Assert.False(Object("AchieveButton").activeInHierarchy);
        Assert.False(Object("LeaderBoardButton").activeInHierarchy);
        Do("click OnUIHideSetting", "click OnUISignInPopup", "click OnUILoginGooglePlay", "click OnUISettingClick");
        Assert.True(Object("AchieveButton").activeInHierarchy);
        Assert.True(Object("LeaderBoardButton").activeInHierarchy);

        string log = Logged(() => Do("click AchieveButton.OnUIAchieve", "click LeaderBoardButton.OnUILeaderBoard"));
        Assert.Contains("PlayGames: achievements", log);
        Assert.Contains("PlayGames: leaderboards (0), showing LEADERBOARD_ID_PLACEHOLDER", log);
        Assert.DoesNotContain("Exception", log);
    }
}
