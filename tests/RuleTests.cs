// Rules the jobs rest on: level data and its solutions, city arithmetic, the database choice,
// tamper-checked settings, and the mended slips of the first commit.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    static string LevelLine(int level)
    {
        return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Levels.txt"))[level - 1];
    }

    [Theory]
    [InlineData(3, Level.LevelGameType.Complete)]
    [InlineData(4, Level.LevelGameType.Connect)]
    public void LoadLevelLaysTheSolutionOver(int level, Level.LevelGameType type)
    {
        string solution = LevelLine(level).Split(' ')[12];
        Level start = LevelUtil.I.LoadLevel(level, false);
        Level solved = LevelUtil.I.LoadLevel(level, true);
        Assert.Equal(type, solved.GameType);
        bool differs = false;
        for (int r = 0; r < solved.Row; r++)
        {
            for (int c = 0; c < solved.Col; c++)
            {
                char s = solution[r * solved.Col + c];
                Level.CellInfo cell = solved.Cells[c, r];
                Assert.Equal(s == '-' ? start.Cells[c, r].Rotate : s - '0', cell.Rotate);
                Assert.Equal(type == Level.LevelGameType.Complete || s != '-', cell.IsUseConnect);
                Assert.False(start.Cells[c, r].IsUseConnect);
                differs |= cell.Rotate != start.Cells[c, r].Rotate;
            }
        }
        Assert.True(differs);
        if (type == Level.LevelGameType.Connect)
            Assert.Contains('-', solution);
    }

    [Fact]
    public void CityArithmeticAtTheCityBorder()
    {
        // HomeTests reads "Maya - 12" for level 62 on the start button.
        Assert.Equal(0, LevelUtil.I.GetCityIndex(50));
        Assert.Equal(1, LevelUtil.I.GetCityIndex(51));
        Assert.Equal(50, LevelUtil.I.GetLevelInCity(50));
        Assert.Equal(1, LevelUtil.I.GetLevelInCity(51));
    }

    [Fact]
    public void LoadDataPicksTheDatabaseOnEachCall()
    {
        StartHome();
        LevelUtil.I.LoadData(null);
        Assert.IsType<MyDatabaseLocal>(LevelUtil.I.MyDatabase);

        FirebaseUtil.I.auth.CheckAndReadySignIn(SignInState.SignInType.Anonymous);
        FirebaseUtil.Result signIn = FirebaseUtil.Result.Cancel;
        // On the frame thread, as a button press is handled.
        Task.Factory.StartNew(() => FirebaseUtil.I.auth.anonymous.SignIn((result, message) => signIn = result),
            CancellationToken.None, TaskCreationOptions.None, Host.Scheduler);
        Do("wait 0.1");
        Assert.Equal(FirebaseUtil.Result.Success, signIn);
        Assert.IsType<MyDatabaseLocal>(LevelUtil.I.MyDatabase);
        LevelUtil.I.LoadData(null);
        Assert.IsType<MyDatabaseRemote>(LevelUtil.I.MyDatabase);

        FirebaseUtil.I.auth.SignOut();
        LevelUtil.I.LoadData(null);
        Assert.IsType<MyDatabaseLocal>(LevelUtil.I.MyDatabase);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(4)]
    [InlineData(50)]
    [InlineData(75)]
    [InlineData(125)]
    [InlineData(175)]
    [InlineData(225)]
    [InlineData(250)]
    [InlineData(325)]
    [InlineData(400)]
    public void LevelIsSolvedByItsSolutionOnly(int level)
    {
        Start("GameScene", level: level);
        Assert.Equal(level, LevelUtil.I.CurrentLevel);
        CellMngr mngr = Controller().CellMngr;
        MethodInfo isComplete = typeof(CellMngr).GetMethod("IsCompleteGame", BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (bool solved in new[] { false, true })
        {
            Level layout = LevelUtil.I.LoadLevel(level, solved);
            for (int r = 0; r < layout.Row; r++)
            {
                for (int c = 0; c < layout.Col; c++)
                    mngr.Cells[c, r].Rotate = layout.Cells[c, r].Rotate;
            }
            Assert.Equal(solved, (bool)isComplete.Invoke(mngr, null));
        }
    }

    // #19 1: the start (1,0) opens into four crosses that link in a ring; the way on to the finish
    // (0,2) leaves the ring on the side the search tries last, through the corner (0,1).
    [Fact]
    public void ConnectPathIsFoundPastARing()
    {
        Start("GameScene", level: 4);
        string[] lines = (string[])typeof(LevelUtil).GetField("LevelLines", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LevelUtil.I);
        lines[3] = "3 3 1 0 0 0 0 0 0 0S0344F44 000000000 000000200 -0-00-2--";
        Host.LoadScene("GameScene");
        // A cross turned keeps every join.
        Do("wait 2", "tap 2 2", "wait 3");
        Assert.Equal("Gold Medal", TextOf("MedalText"));
        Assert.Equal(5, LevelUtil.I.CurrentLevel);
    }

    [Fact]
    public void AlteredStoredPointReadsAsDefault()
    {
        StartHome();
        LevelUtil.I.MyDatabase.IncPoint(200, result => { });
        Assert.Equal(300, EncryptedPlayerPrefs.GetInt("Point", 100));

        PlayerPrefs.SetString("Point", "5000");
        Start();
        Assert.IsType<MyDatabaseLocal>(LevelUtil.I.MyDatabase);
        Assert.Equal(100, LevelUtil.I.MyDatabase.Point);
    }

    // [slips] 2: a level without a clock (opened directly, as from the editor) ends with Gold.
    [Fact]
    public void NoClockLevelIsWonWithGold()
    {
        Assert.Equal(Level.LevelRestrictType.None, LevelUtil.I.LoadLevel(5, false).RestrictType);
        string log = Logged(() =>
        {
            Start("GameScene", level: 5);
            Do("wait 2");
            Solve();
            Do("wait 3");
        });
        Assert.DoesNotContain("Exception", log);
        Assert.Equal("Gold Medal", TextOf("MedalText"));
        Assert.Equal(110, LevelUtil.I.MyDatabase.Point);
        Assert.Equal(6, LevelUtil.I.CurrentLevel);
    }

    // [slips] 3: city names through Lang (the popup texts are read in AccountTests.SignOutAfterConfirm).
    [Fact]
    public void CityTitlesInThePlayersLanguage()
    {
        StartHome();
        Assert.Equal("Egypt", TextOf("CityTitle0"));
        Do("click CityBtn0");
        Assert.Equal("LevelScene", Host.SceneName);
        Assert.Equal("Egypt", TextOf("Title"));
    }

    // [slips] 4: sound off during a level mutes the effect sounds (here the reward's point sound).
    [Fact]
    public void SoundOffMutesTheEffects()
    {
        Start("GameScene", level: 5);
        AudioSource effect = Object("AudioEffect").GetComponent<AudioSource>();
        Assert.False(effect.mute);
        Do("wait 2", "click SettingButton", "click ButtonSound", "click OptionCloseButton", "click AddPointButton", "click RewardAdButton");
        Assert.False(Preference.I.IsSoundOn);
        Assert.True(effect.mute);
        Assert.Equal(300, LevelUtil.I.MyDatabase.Point);
        Assert.Equal(0, effect.PlayedCount);
    }

    // [slips] 1: AdDisplaySecond is read back under the name it is stored under; #19 11: so is the
    // level last played.
    [Fact]
    public void SettingsSurviveReload()
    {
        Start("GameScene", level: 5);
        Preference.I.AdDisplaySecond = 2.5f;
        typeof(Preference).GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Assert.Equal(2.5f, Preference.I.AdDisplaySecond);
        Assert.Equal(5, Preference.I.LastPlayLevel);
    }

    // [slips 2] 2: a level won with bronze keeps its mark on the start popup after a restart.
    [Fact]
    public void BronzeMedalShownAfterARestart()
    {
        StartHome();
        SetProgress(3);
        LevelUtil.I.MyDatabase.SetLevelMedal(2, Level.MedalType.Bronze);
        LevelUtil.I.MyDatabase.Save();
        Start();
        Do("click CityBtn0", "click LevelButton2");
        Assert.Equal("PopupLevelStart", TopPopup());
        Assert.True(Object("StartBronzeMedal").activeSelf);
        Assert.False(Object("StartGoldMedal").activeSelf || Object("StartSilverMedal").activeSelf);
    }

    // [slips 2] 3: the back key on the first sign-in prompt still finishes start-up.
    [Fact]
    public void BackKeyOnTheFirstSignInPromptFinishesStartUp()
    {
        Start();
        Do("key escape");
        Assert.Null(TopPopup());
        Assert.True(Object("ButtonStart").activeSelf && Object("CityBtnParent").activeSelf);
    }
}
