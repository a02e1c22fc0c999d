// Game scene jobs: Complete and Connect levels won by tapping, Next/Retry, the clock, the city
// complete popup, the result log, and the engine's popups and taps as the game uses them.
using System.Linq;
using System.Reflection;
using StandIns;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
    /// <summary>
    /// MedalResult is a non-public field read by reflection. Renaming it makes GetField return null
    /// and this read throw.
    /// </summary>
    static Level.MedalType MedalResult()
    {
        FieldInfo f = typeof(GameController).GetField("MedalResult", BindingFlags.NonPublic | BindingFlags.Instance);
        return (Level.MedalType)f.GetValue(Controller());
    }

    static bool Shown(string name)
    {
        return Object(name).activeSelf;
    }

    [Fact]
    public void CompleteLevelIsWonSavedAndRetried()
    {
        StartHome();
        Do("click ButtonStart");
        Assert.Equal("PopupLevelStart", TopPopup());
        Assert.Equal("Connect every tile.", TextOf("Mission"));
        // A tap while the level is still being introduced turns nothing.
        Cell cell = Controller().CellMngr.Cells[1, 0];
        int rotate = cell.Rotate;
        Do("tap 1 0");
        Assert.Equal(rotate, cell.Rotate);

        // Taps count only after the intro popup, hence the wait before solving.
        Do("wait 2");
        Solve();
        // The wait lets the result screen come up.
        Do("wait 3");
        Assert.Equal(2, LevelUtil.I.MyDatabase.MyLevel);
        Assert.Equal(Level.MedalType.Gold, LevelUtil.I.MyDatabase.GetLevelMedal(1));
        // 100 starting points plus 10 for the gold finish.
        Assert.Equal(110, LevelUtil.I.MyDatabase.Point);
        Assert.Equal("Gold Medal", TextOf("MedalText"));
        Assert.True(Shown("NextBtn") && Shown("RetrySBtn"));
        // [slips 2] 1: the Point label counts up to the new total.
        WaitUntil(() => TextOf("Point") == "110", 3);

        Do("click RetrySBtn");
        Assert.Equal("GameScene", Host.SceneName);
        Assert.Equal("1", TextOf("LevelNo"));
        Assert.True(Shown("StartGoldMedal"));

        // A restart on the same prefs shows the next level, 2.
        Start();
        Assert.Null(TopPopup());
        Assert.Equal("Egypt - 2", TextOf("StartText"));
        Assert.Equal("110", TextOf("PointText"));
        Assert.Equal(Level.MedalType.Gold, LevelUtil.I.MyDatabase.GetLevelMedal(1));
    }

    [Fact]
    public void ConnectLevelIsWonAndNextPlaysTheFollowingLevel()
    {
        StartHome();
        SetProgress(4);
        Do("click ButtonStart", "wait 2");
        // Level 4 is checked to be a Connect level, so the win below covers that type.
        Assert.Equal(Level.LevelGameType.Connect, LevelUtil.I.LoadLevel(4, false).GameType);
        // Tapping an empty tile turns nothing.
        Cell empty = Controller().CellMngr.Cells[0, 0];
        Assert.Equal(0, empty.Type);
        int rotate = empty.Rotate;
        Do("tap 0 0");
        Assert.Equal(rotate, empty.Rotate);

        Solve();
        Do("wait 3");
        Assert.Equal(5, LevelUtil.I.MyDatabase.MyLevel);
        Assert.Equal(Level.MedalType.Gold, LevelUtil.I.MyDatabase.GetLevelMedal(4));
        Assert.Equal(110, LevelUtil.I.MyDatabase.Point);

        Do("click NextBtn");
        Assert.Equal(5, LevelUtil.I.CurrentLevel);
        Assert.Equal("5", TextOf("LevelNo"));
        Assert.Equal("Level 5", TextOf("StartLevelNo"));
    }

    [Fact]
    public void ClockDropsMedalsWarnsSellsSecondsAndFailsTheLevel()
    {
        // Level 6 has a 60 second limit.
        Start("GameScene", 6);
        Assert.True(Shown("HUD"));
        Assert.Equal("60 seconds", TextOf("TimeLimit"));
        // Gold is lost within 25 seconds, and silver becomes the result.
        WaitUntil(() => !Shown("GoldMark"), 25);
        Assert.True(Shown("SilverMark"));
        Assert.Equal(Level.MedalType.Silver, MedalResult());

        // The warning starts with 5 seconds left and drops the result to bronze.
        WaitUntil(() => Shown("Warning"), 40);
        Assert.Equal("5", TextOf("HUDSecond"));
        Assert.Equal("Warning", Object("AudioEffect").GetComponent<AudioSource>().LastPlayed.name);
        Assert.Equal(Level.MedalType.Bronze, MedalResult());
        WaitUntil(() => TopPopup() == "PopupLevelFail", 6);
        Assert.False(Shown("Warning"));

        // 100 points buy 10 seconds but not 20.
        Do("click BuySecondsButton");
        Assert.Equal("PopupAddSecond", TopPopup());
        // Nothing has been bought yet, so start does nothing. 20 seconds cost more than the 100
        // points held.
        Assert.StartsWith("nothing happens", Do("click AddSecondStartButton"));
        Assert.StartsWith("nothing happens", Do("click AddSecondBtn1"));
        Assert.Equal(100, LevelUtil.I.MyDatabase.Point);
        Do("click AddSecondBtn0");
        Assert.Equal(0, LevelUtil.I.MyDatabase.Point);
        Assert.Equal("10", TextOf("HUDSecond"));
        // With 0 points left, 10 more seconds can no longer be bought.
        Assert.False(Object("AddSecondBtn0").GetComponent<Button>().interactable);
        Do("click AddSecondStartButton", "wait 2");
        Assert.Null(TopPopup());
        // 10 bought seconds minus the 2 waited.
        Assert.Equal("8", TextOf("HUDSecond"));

        // Out of time again: giving up fails the level.
        WaitUntil(() => TopPopup() == "PopupLevelFail", 10);
        Do("click GiveUpButton");
        Assert.Null(TopPopup());
        Assert.True(Shown("Fail"));
        WaitUntil(() => Shown("RetryBtn"), 5);
        Assert.Equal(6, Preference.I.FailLevel);
        Assert.Equal(1, Preference.I.FailCnt);
        // A failed level gets no medal and is recorded in FailLevel and FailCnt.
        Assert.Equal(Level.MedalType.NotAlloc, LevelUtil.I.MyDatabase.GetLevelMedal(6));
    }

    [Fact]
    public void ClosingTheAddSecondsPopupFailsTheLevel()
    {
        Start("GameScene", 6);
        // With no points nothing can be bought, so closing the popup is the only way on.
        LevelUtil.I.MyDatabase.Point = 0;
        // 66 seconds covers the 60 second limit with room to spare.
        WaitUntil(() => TopPopup() == "PopupLevelFail", 66);
        Do("click BuySecondsButton");
        Assert.Equal("nothing happens: GiveUpButton is behind the popup", Do("click GiveUpButton"));
        Do("click AddSecondCloseButton");
        Assert.Null(TopPopup());
        // The fail is logged to the game server with IsSuccess 0.
        Assert.Equal(0, GameServer.ResultLogs.Last().IsSuccess);
        WaitUntil(() => Shown("RetryBtn"), 5);
    }

    [Fact]
    public void Level50CompletesTheCity()
    {
        StartHome();
        SetProgress(50);
        Start();
        Assert.Equal("Egypt - 50", TextOf("StartText"));
        Do("click ButtonStart", "wait 2");
        Solve();
        Assert.Equal("PopupComplete", TopPopup());
        Assert.Equal("You have completed Egypt!", TextOf("CompleteMessage"));
        Assert.Equal("CityComplete", Object("AudioSound").GetComponent<AudioSource>().LastPlayed.name);
        Assert.Equal(51, LevelUtil.I.MyDatabase.MyLevel);
        // A city has 50 levels, so level 51 starts city 1.
        Assert.Equal(1, LevelUtil.I.CurrentCityIndex);
    }

    [Fact]
    public void ResultLogIsWrittenToTheGameServer()
    {
        // Switched off in remote config, nothing is sent.
        Start("HomeScene", 1, "is_write_result_log=0");
        Do("click LoginCloseButton", "click ButtonStart", "wait 2");
        int count = GameServer.ResultLogs.Count;
        Do("click TestResultLogBtn");
        Assert.Equal(count, GameServer.ResultLogs.Count);
        Assert.Equal("", TextOf("TestResult"));

        // A start without the switch-off key logs again, so exactly one row is added.
        Start("GameScene", 3);
        Do("wait 2", "click TestResultLogBtn");
        Assert.Equal(count + 1, GameServer.ResultLogs.Count);
        GameServer.ResultLog row = GameServer.ResultLogs.Last();
        Assert.Equal(3, row.Level);
        Assert.Equal(0, row.IsSuccess);
        Assert.StartsWith("#" + row.Number + " level=3 ", TextOf("TestResult"));
    }

    [Fact]
    public void PopupManagerStacksPopupsAndATapTurnsATile()
    {
        Start("GameScene", 1);
        Do("wait 2");
        GameObject option = Object("PopupOption");
        // ShowPopup moves the popup under PopupedParent; the half-second waits let it open and
        // close.
        PopupManager.I.ShowPopup(option);
        Do("wait 0.5");
        Assert.Same(option, PopupManager.I.PeekPopup());
        Assert.Same(PopupManager.I.PopupedParent.transform, option.transform.parent);
        Assert.True(Shown("PopupMask"));
        // #19 7: shown again while open, it is still one popup.
        PopupManager.I.ShowPopup(option);
        Do("wait 0.5");
        PopupManager.I.HidePopup(option);
        Do("wait 0.5");
        Assert.Null(PopupManager.I.PeekPopup());
        Assert.False(option.activeSelf);
        Assert.False(Shown("PopupMask"));

        Cell cell = Controller().CellMngr.Cells[0, 0];
        int rotate = cell.Rotate;
        Do("tap 0 0");
        // Each tap turns a tile a quarter, wrapping from 3 back to 0.
        Assert.Equal((rotate + 1) % 4, cell.Rotate);
        Assert.False(Shown("Hand"));
    }

    [Fact]
    public void DebugPointButtonsOnTheGameScreen()
    {
        Start("GameScene", 5);
        // ChangePoint sets the step of the debug buttons: 100 + 50 = 150, then 150 - 50 = 100.
        Do("wait 2", "click AddPointButton", "type PopupAddPoint.ChangePoint 50", "click TestPointUpButton");
        Assert.Equal(150, LevelUtil.I.MyDatabase.Point);
        Do("click TestPointDownButton");
        Assert.Equal(100, LevelUtil.I.MyDatabase.Point);
    }

    [Fact]
    public void PauseStopsTheClock()
    {
        Start("GameScene", 6);
        Do("wait 3");
        string running = TextOf("HUDSecond");
        Do("wait 2", "click PauseButton");
        string paused = TextOf("HUDSecond");
        Assert.NotEqual(running, paused);
        Do("wait 3");
        // Three more seconds pass with no change while paused.
        Assert.Equal(paused, TextOf("HUDSecond"));
    }
}
