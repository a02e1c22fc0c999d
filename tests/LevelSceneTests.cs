// Level scene job: solved thumbnails, the blinking current level, locked levels, a level click, back.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelSceneTests : GameTest
{
    [Fact]
    public void LevelSceneShowsSolvedCurrentAndLockedLevels()
    {
        StartHome();
        SetProgress(3);
        LevelUtil.I.MyDatabase.SetLevelMedal(2, Level.MedalType.Silver);
        Do("click CityBtn0");
        Assert.Equal("LevelScene", Host.SceneName);
        Assert.Equal("Egypt", TextOf("Title"));
        // Buttons are indexed by level minus one, so buttons[49] is the city's 50th and last
        // level.
        LevelButton[] buttons = UnityEngine.Object.FindObjectsOfType<LevelController>()[0].LevelButtons;

        // Solved levels show their tiles in the medal's colour.
        Assert.False(buttons[0].Lock.activeSelf || buttons[0].Unlock.activeSelf);
        Assert.Equal(4, buttons[0].Cells.childCount);
        Assert.Equal("gold", buttons[0].Cells.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal("silver", buttons[1].Cells.GetChild(0).GetComponent<Image>().sprite.name);

        // The current level blinks; the ones after it are locked.
        Assert.True(buttons[2].Unlock.activeSelf && buttons[2].LevelNoText.gameObject.activeSelf);
        Assert.Equal("3", buttons[2].LevelNoText.text);
        // Two samples of the current level's overlay alpha, 0.3 s apart, must differ, which shows
        // it is animating.
        float alpha = buttons[2].Unlock.GetComponent<Image>().color.a;
        Do("wait 0.3");
        Assert.NotEqual(alpha, buttons[2].Unlock.GetComponent<Image>().color.a);
        Assert.True(buttons[3].Lock.activeSelf && buttons[49].Lock.activeSelf);
        Assert.Equal(0, buttons[3].Cells.childCount);

        // Button names count from 1, so LevelButton4 is the locked level 4, and pressing it stays
        // in LevelScene.
        Do("click LevelButton4");
        Assert.Equal("LevelScene", Host.SceneName);
        Do("click BackButton");
        Assert.Equal("HomeScene", Host.SceneName);

        // The current level, 3, opens GameScene straight away.
        Do("click CityBtn0", "click LevelButton3");
        Assert.Equal("GameScene", Host.SceneName);
        Assert.Equal(3, LevelUtil.I.CurrentLevel);
        Assert.Equal("3", TextOf("LevelNo"));
    }

    [Fact]
    public void LevelScreenSettingsRewardAdAndRating()
    {
        StartHome();
        // The level scene has its own settings and reward buttons, and the reward gives the same
        // 100 + 200 = 300.
        Do("click CityBtn0", "click SettingButton", "click OptionCloseButton");
        Assert.Null(TopPopup());
        Do("click AddPointButton", "click RewardAdButton", "wait 1");
        Assert.Equal(300, LevelUtil.I.MyDatabase.Point);
        // RateLaterButton closes the rating popup without opening any URL.
        Do("click RatingButton", "click RateLaterButton");
        Assert.Null(TopPopup());
        Assert.Empty(Host.OpenedUrls);
    }
}
