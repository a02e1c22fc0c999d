// Signing in and out from the home screen, e-mail accounts, and where progress is kept.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests : GameTest
{
    /// <summary>
    /// Shorthand for the current sign-in type held in the auth state; most asserts below compare
    /// against it.
    /// </summary>
    static SignInState.SignInType SignType
    {
        get { return FirebaseUtil.I.auth.state.SignType; }
    }

    /// <summary>
    /// Reads the shared message popup's text. Tests that need that popup to be the one showing also
    /// check TopPopup.
    /// </summary>
    static string Message()
    {
        return PopupManager.I.popupMessage.Message.text;
    }

    /// <summary>
    /// Starts from the home screen with no popup open and submits the create form. The callers then
    /// see "Your e-mail account has been created." and an Email sign-in type, so it returns with
    /// the user signed in and the message popup on top.
    /// </summary>
    void CreateEmailAccount(string name, string email, string passwd)
    {
        Do("click SettingButton", "click SignInButton", "click EmailButton", "click CreateAccountButton",
            "type PopupEmailCreate.Name " + name, "type PopupEmailCreate.Email " + email,
            "type PopupEmailCreate.Passwd " + passwd, "click CreateButton");
    }

    /// <summary>
    /// Expects the e-mail login popup to be open already, reached through SignInButton and then
    /// EmailButton.
    /// </summary>
    void EmailSignIn(string email, string passwd)
    {
        Do("type PopupEmailLogin.Email " + email, "type PopupEmailLogin.Passwd " + passwd, "click EmailSignInButton");
    }

    /// <summary>
    /// Closes every popup first because SettingButton is clicked on the home screen. The "You have
    /// signed out." message is left open, and callers dismiss it with MessageOkButton before going
    /// on to SignInButton.
    /// </summary>
    void SignOut()
    {
        ClosePopups();
        Do("click SettingButton", "click SignOutButton", "click ConfirmYesButton");
    }

    /// <summary>
    /// Each provider button signs in with its own type. The anonymous type shows "Guest" as its
    /// display name and the others show the device account's name. A sign-in switches the player's
    /// database from the local to the remote one.
    /// </summary>
    [Theory]
    [InlineData("GoogleButton", SignInState.SignInType.Google, "player@example.com")]
    [InlineData("GooglePlayButton", SignInState.SignInType.GooglePlay, "player@example.com")]
    [InlineData("FacebookButton", SignInState.SignInType.Facebook, "player@example.com")]
    [InlineData("TwitterButton", SignInState.SignInType.Twitter, "player@example.com")]
    [InlineData("AnonymousButton", SignInState.SignInType.Anonymous, "Guest")]
    public void SignInFromLoginPopup(string button, SignInState.SignInType type, string name)
    {
        StartHome();
        Assert.IsType<MyDatabaseLocal>(LevelUtil.I.MyDatabase);
        Do("click SettingButton", "click SignInButton", "click " + button);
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
        // An empty device account name makes the Google sign-in fail. It is put back to null in
        // finally, even if a command throws, so the empty name does not carry into other tests.
        StandIns.DeviceAccount.Name = "";
        try
        {
            Do("click SettingButton", "click SignInButton", "click GoogleButton");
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
        // Dismissing the signed-out message leaves the settings popup showing, so SignInButton can
        // be clicked next.
        Do("click MessageOkButton", "click SignInButton", "click EmailButton");
        EmailSignIn("ann@example.com", "wrong-password");
        Assert.StartsWith("Sign-in failed.", Message());
        Assert.Equal(SignInState.SignInType.SignOut, SignType);

        // After a failed sign-in, dismissing the message returns to the e-mail login popup, and
        // the fields are typed again.
        Do("click MessageOkButton");
        EmailSignIn("ann@example.com", "secret1");
        Assert.Equal(SignInState.SignInType.Email, SignType);
        Assert.Equal("You are signed in.", Message());
        Assert.IsType<MyDatabaseRemote>(LevelUtil.I.MyDatabase);
    }

    [Fact]
    public void EmailSignInAsksForEmptyFields()
    {
        StartHome();
        // Both fields are empty, and the e-mail is checked first. The password message therefore
        // shows only once an e-mail has been typed, and neither message signs anyone in.
        Do("click SettingButton", "click SignInButton", "click EmailButton", "click EmailSignInButton");
        Assert.Equal("Please enter your e-mail address.", Message());
        Do("click MessageOkButton", "type PopupEmailLogin.Email ann@example.com", "click EmailSignInButton");
        Assert.Equal("Please enter your password.", Message());
        Assert.Equal(SignInState.SignInType.SignOut, SignType);
    }

    [Fact]
    public void LoginPopupUsableAfterEmptyFieldMessage()
    {
        StartHome();
        // The escape key after the empty-field message must close only the e-mail login popup. The
        // login popup below it then has to stay usable: its close button is interactable and
        // another provider still signs in.
        Do("click SettingButton", "click SignInButton", "click EmailButton", "click EmailSignInButton",
            "click MessageOkButton", "key escape");
        Assert.Equal("PopupLogin", TopPopup());
        Assert.True(Object("LoginCloseButton").GetComponent<Button>().interactable);
        Do("click GoogleButton");
        Assert.Equal(SignInState.SignInType.Google, SignType);
    }

    [Fact]
    public void PasswordResetMailsKnownAddressesOnly()
    {
        StartHome();
        CreateEmailAccount("Ann", "ann@example.com", "secret1");
        // The reset popup opens with the address already typed into the login popup filled in.
        Do("click MessageOkButton", "type PopupEmailLogin.Email ann@example.com", "click ForgotPasswdButton");
        Assert.Equal("ann@example.com", PopupManager.I.PeekPopup().GetComponent<PopupEmailReset>().Email.text);
        Do("click ResetButton");
        Assert.Equal("PopupEmailResetResult", TopPopup());
        Assert.Equal("A password reset e-mail was sent to ann@example.com.", PopupManager.I.PeekPopup().GetComponent<PopupEmailResetResult>().Message.text);

        // Escape closes the result popup and returns to the login popup. A reset for an address
        // with no account then shows the failure message.
        Do("key escape", "click ForgotPasswdButton",
            "type PopupEmailReset.Email nobody@example.com", "click ResetButton");
        Assert.StartsWith("Failed. Please try again.", Message());
        Assert.Equal("PopupMessage", TopPopup());
    }

    [Fact]
    public void SignOutAfterConfirm()
    {
        StartHome();
        // Clicking sign-out only asks for confirmation, so the Google sign-in stays in place until
        // Yes is clicked.
        Do("click SettingButton", "click SignInButton", "click GoogleButton", "click MessageOkButton", "click SignOutButton");
        Assert.Equal("PopupConfirm", TopPopup());
        Assert.Equal("Sign out?", PopupManager.I.popupConfirm.Message.text);
        Assert.Equal(SignInState.SignInType.Google, SignType);

        Do("click ConfirmYesButton");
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
        // OK and then escape leave the settings popup on top, where the delete button is active
        // while signed in with the e-mail account.
        Do("click MessageOkButton", "key escape");
        Assert.Equal("PopupOption", TopPopup());
        Assert.True(Object("DeleteAccountButton").activeInHierarchy);
        Do("click DeleteAccountButton");
        Assert.Equal("Delete your account? Your progress will be lost.", PopupManager.I.popupConfirm.Message.text);
        Do("click ConfirmYesButton");
        Assert.Equal("Your account has been deleted.", Message());
        Assert.Equal(SignInState.SignInType.SignOut, SignType);

        Do("click MessageOkButton", "click SignInButton", "click EmailButton");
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
        Do("click MessageOkButton", "click SignInButton", "click EmailButton");
        EmailSignIn("ann@example.com", "secret1");
        // After the account is deleted the game falls back to the local database, so the later
        // reward is counted there.
        Do("click MessageOkButton", "click DeleteAccountButton", "click ConfirmYesButton");
        Assert.IsType<MyDatabaseLocal>(LevelUtil.I.MyDatabase);
        ClosePopups();
        Do("click AddPointButton", "click RewardAdButton");
        Assert.Equal(300, LevelUtil.I.MyDatabase.Point);
    }

    [Fact]
    public void ProgressKeptInTheCloudWhileSignedIn()
    {
        StartHome();
        Do("click SettingButton", "click SignInButton", "click GoogleButton");
        ClosePopups();
        Do("click AddPointButton", "click RewardAdButton");
        Assert.Equal(300, LevelUtil.I.MyDatabase.Point);

        // Relaunches on the same prefs file. The Google sign-in and the remote database's 300
        // points come back. The local "Point" pref reads 100, not 300, so the cloud reward was
        // never written to local prefs.
        Start();
        Assert.Equal(SignInState.SignInType.Google, SignType);
        Assert.IsType<MyDatabaseRemote>(LevelUtil.I.MyDatabase);
        Assert.Equal(300, LevelUtil.I.MyDatabase.Point);
        Assert.Equal(100, EncryptedPlayerPrefs.GetInt("Point", 100));

        // Signing out switches back to the local database, whose points are still 100.
        SignOut();
        Assert.IsType<MyDatabaseLocal>(LevelUtil.I.MyDatabase);
        Assert.Equal(100, LevelUtil.I.MyDatabase.Point);
    }

    [Fact]
    public void AchievementsAndLeaderboardAfterGooglePlaySignIn()
    {
        StartHome();
        Do("click SettingButton");
        // Both buttons stay hidden until a Google Play sign-in.
        Assert.False(Object("AchieveButton").activeInHierarchy);
        Assert.False(Object("LeaderBoardButton").activeInHierarchy);
        Do("click SignInButton", "click GooglePlayButton", "click MessageOkButton");
        Assert.True(Object("AchieveButton").activeInHierarchy);
        Assert.True(Object("LeaderBoardButton").activeInHierarchy);

        string log = Logged(() => Do("click AchieveButton", "click LeaderBoardButton"));
        Assert.Contains("PlayGames: achievements", log);
        Assert.Contains("PlayGames: leaderboards (0), showing LEADERBOARD_ID_PLACEHOLDER", log);
        Assert.DoesNotContain("Exception", log);
    }
}
