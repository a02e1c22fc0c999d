// Home scene jobs: cold start, start and city buttons, settings, reward ads, rating, quit, back key,
// the reminder notification.
using System.Linq;
using StandIns;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests : GameTest
{
    /// <summary>
    /// Reads Button.interactable, so a city that is listed but locked counts as closed even though
    /// its button object is active.
    /// </summary>
    static bool IsOpen(string button)
    {
        return Object(button).GetComponent<Button>().interactable;
    }

    [Fact]
    public void ColdStartPromptsSignInOnceThenShowsCityProgress()
    {
        // With no saved prefs, start-up stops at the sign-in prompt, and the start button stays
        // inactive until the prompt is dismissed.
        Start();
        Assert.Equal("PopupLogin", TopPopup());
        Assert.False(Object("ButtonStart").activeSelf);
        // Buttons are pressed by name only: a handler's name is no button.
        Assert.StartsWith("error: no button OnUICloseLogin (buttons shown: ", Do("click OnUICloseLogin"));
        // Only the prompt's own buttons take a press while it is open.
        Assert.Equal("nothing happens: SettingButton is behind the popup", Do("click SettingButton"));
        Assert.Equal("PopupLogin", TopPopup());
        // Closing the prompt lets start-up finish: no popup is left, the start button is shown,
        // and only the first of the eight cities, 0 to 7, can be pressed.
        Do("click LoginCloseButton");
        Assert.Null(TopPopup());
        Assert.True(Object("ButtonStart").activeInHierarchy);
        Assert.Equal("Egypt", TextOf("CityTitle0"));
        Assert.Equal("Babylonia", TextOf("CityTitle7"));
        Assert.True(IsOpen("CityBtn0"));
        Assert.All(Enumerable.Range(1, 7), i => Assert.False(IsOpen("CityBtn" + i)));
        // The start label is the city title and the level inside that city; a new player begins
        // with 100 points.
        Assert.Equal("Egypt - 1", TextOf("StartText"));
        Assert.Equal("100", TextOf("PointText"));

        // The next launch on the same prefs goes straight home and shows the saved progress.
        LevelUtil.I.MyDatabase.Point = 1500;
        // Cities hold 50 levels each, so level 62 is level 62 - 50 = 12 of city 1, "Maya - 12".
        // The 1500 points are shown with a thousands separator.
        SetProgress(62);
        Start();
        Assert.Null(TopPopup());
        Assert.Equal("Maya - 12", TextOf("StartText"));
        Assert.Equal("1,500", TextOf("PointText"));
        Assert.True(IsOpen("CityBtn1"));
        Assert.False(IsOpen("CityBtn2"));
        // Each bar is 600 wide at full progress. City 1 is scaled by its 12 of 50 levels, 600 * 12
        // / 50 = 144, and the locked city 2 is 0 wide.
        Assert.Equal(600, Object("CityProgress0").GetComponent<RectTransform>().sizeDelta.x);
        Assert.Equal(600 * 12 / 50, Object("CityProgress1").GetComponent<RectTransform>().sizeDelta.x);
        Assert.Equal(0, Object("CityProgress2").GetComponent<RectTransform>().sizeDelta.x);
    }

    [Fact]
    public void StartButtonPlaysMyLevelAndOnlyOpenCitiesOpenTheirLevels()
    {
        StartHome();
        // Level 52 is level 2 of city 1, so cities 0 and 1 are open and city 2 is locked.
        SetProgress(52);
        Start();
        // A locked city's press changes nothing and the scene stays HomeScene.
        Assert.StartsWith("nothing happens", Do("click CityBtn2"));
        Assert.Equal("HomeScene", Host.SceneName);
        Do("click CityBtn1");
        Assert.Equal("LevelScene", Host.SceneName);
        Assert.Equal(1, LevelUtil.I.CurrentCityIndex);
        Assert.Equal("Maya", TextOf("Title"));

        // Back on the home scene, the start button skips the level list and plays the saved
        // progress level, 52, in GameScene.
        Start();
        Do("click ButtonStart");
        Assert.Equal("GameScene", Host.SceneName);
        Assert.Equal(52, LevelUtil.I.CurrentLevel);
        Assert.Equal("52", TextOf("LevelNo"));
    }

    [Fact]
    public void SoundAndMusicTogglesMuteAndAreKept()
    {
        StartHome();
        // Do runs its steps in order. The sound toggle mutes both the AudioSound and the
        // AudioEffect sources, and the music toggle mutes the Music singleton's source.
        Do("click SettingButton", "click ButtonSound", "click ButtonMusic");
        AudioSource effect = Object("AudioEffect").GetComponent<AudioSource>();
        Assert.False(Preference.I.IsSoundOn);
        Assert.False(Preference.I.IsMusicOn);
        Assert.True(Object("AudioSound").GetComponent<AudioSource>().mute && effect.mute);
        Assert.True(Music.I.GetComponent<AudioSource>().mute);
        Assert.True(Object("SoundOff").activeSelf && Object("MusicOff").activeSelf);
        Assert.False(Object("SoundOn").activeSelf);

        // A muted effect source plays nothing (the reward ad's point sound).
        Do("click OptionCloseButton", "click AddPointButton", "click RewardAdButton");
        // The default 100 points plus the 200 reward gives 300. The point sound is requested but
        // the muted source counts no play.
        Assert.Equal(300, LevelUtil.I.MyDatabase.Point);
        Assert.Equal(0, effect.PlayedCount);

        // After a restart the saved settings are applied again, so both sources start muted. One
        // more sound press then unmutes the effects.
        Start();
        Assert.False(Preference.I.IsSoundOn);
        Assert.False(Preference.I.IsMusicOn);
        Assert.True(Object("AudioEffect").GetComponent<AudioSource>().mute);
        Assert.True(Music.I.GetComponent<AudioSource>().mute);
        Do("click SettingButton", "click ButtonSound");
        Assert.True(Preference.I.IsSoundOn);
        Assert.False(Object("AudioEffect").GetComponent<AudioSource>().mute);
    }

    [Fact]
    public void TogglesShowTheSavedSettingAfterARestart()
    {
        StartHome();
        // A single press turns sound off. After the restart the icons must come from the saved
        // setting, not from a default.
        Do("click SettingButton", "click ButtonSound");
        Start();
        Assert.True(Object("SoundOff").activeSelf);
        Assert.False(Object("SoundOn").activeSelf);
    }

    [Fact]
    public void RewardAdAndAdClickGivePoints()
    {
        StartHome();
        Do("click AddPointButton");
        Assert.Equal("PopupAddPoint", TopPopup());
        Assert.Equal("200", TextOf("RewardPoint"));
        // Only the popup's own buttons can be pressed, and no test-only point button is among
        // them.
        Assert.StartsWith("error: no button TestPointUpButton", Do("click TestPointUpButton"));
        // The wait lets the ad finish. The popup then closes and 100 + 200 = 300 is both stored
        // and shown.
        Do("click RewardAdButton", "wait 1");
        Assert.Null(TopPopup());
        Assert.Equal(300, LevelUtil.I.MyDatabase.Point);
        Assert.Equal("300", TextOf("PointText"));
        Assert.Equal("AddPoint", Object("AudioEffect").GetComponent<AudioSource>().LastPlayed.name);

        // The viewer clicks the video: the click point comes on top of the reward.
        Do("ad click", "click AddPointButton", "click RewardAdButton", "wait 1");
        Assert.Equal(700, LevelUtil.I.MyDatabase.Point);
        Assert.Equal("700", TextOf("PointText"));
    }

    [Fact]
    public void RatingOpensTheStorePageOnceClosed()
    {
        StartHome();
        // The store page opens only from RateButton. That press also closes the popup, and the
        // single-element array checks that exactly one URL was opened.
        Do("click RatingButton");
        Assert.Equal("PopupRating", TopPopup());
        Assert.Empty(Host.OpenedUrls);
        Do("click RateButton");
        Assert.Null(TopPopup());
        Assert.Equal(new[] { "market://details?id=com.example.puzzlegame" }, Host.OpenedUrls);
    }

    [Fact]
    public void QuitPopupLinksToMyGameAndPowersOff()
    {
        // The remote config value gives a "my game" image. This start shows the sign-in prompt, so
        // the prompt is closed before settings are opened.
        Start("HomeScene", 1, "my_game_image_version=1");
        Do("click LoginCloseButton", "click SettingButton", "click PowerButton");
        Assert.Equal("PopupQuit", TopPopup());
        Assert.True(Object("LinkButton").activeSelf);
        Assert.NotNull(FirebaseUtil.I.remoteConfig.MyGameImage);
        // The link image must be the very sprite held by the remote config, not a copy.
        Assert.Same(FirebaseUtil.I.remoteConfig.MyGameImage, Object("LinkImage").GetComponent<Image>().sprite);
        // The link opens a store page without quitting; only PowerOffButton sets QuitRequested.
        Do("click LinkButton");
        Assert.Equal(new[] { "market://details?id=com.example.mygame" }, Host.OpenedUrls);
        Assert.False(Host.QuitRequested);
        Do("click PowerOffButton");
        Assert.True(Host.QuitRequested);

        // #19 10: when the image can't be downloaded, start-up still finishes.
        Start("HomeScene", 1, "my_game_image_version=1", "my_game_image_url=" + GameServer.Url + "/missing");
        Assert.True(Object("ButtonStart").activeSelf);
    }

    [Fact]
    public void BackKeyClosesPopupsAsksToQuitAndStepsBackThroughScenes()
    {
        StartHome();
        // Escape first closes the open settings popup. A second escape on the bare home screen
        // asks to quit.
        Do("click SettingButton", "key escape");
        Assert.Null(TopPopup());
        Do("key escape");
        Assert.Equal("PopupQuit", TopPopup());
        // No "my game" image by default: the quit popup has no link.
        Assert.False(Object("LinkButton").activeSelf);
        // Escape closes the quit popup. Pressing start goes straight to GameScene, yet escape
        // still steps back through LevelScene before reaching home.
        Do("key escape", "click ButtonStart");
        Assert.Equal("GameScene", Host.SceneName);
        Do("key escape");
        Assert.Equal("LevelScene", Host.SceneName);
        Do("key escape");
        Assert.Equal("HomeScene", Host.SceneName);
        Assert.Null(TopPopup());
    }

    [Fact]
    public void ReminderIsScheduledFromRemoteConfig()
    {
        // The list is cleared first so that Single() sees only the entry scheduled by this start.
        DeviceNotifications.Scheduled.Clear();
        Start("HomeScene", 1, "notify_hour=7", "notify_minute=45", "notify_interval_hour=24");
        DeviceNotifications.Entry reminder = DeviceNotifications.Scheduled.Single();
        Assert.Equal(7, reminder.First.Hour);
        Assert.Equal(45, reminder.First.Minute);
        // The first reminder must lie after now, whatever the clock reads when the test runs.
        Assert.True(reminder.First > System.DateTime.Now);
        Assert.Equal(System.TimeSpan.FromHours(24), reminder.Interval);
        Assert.Equal("Time to play!", reminder.Title);
    }
}
