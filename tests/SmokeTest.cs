using Xunit;

public class SmokeTest : GameTest
{
    [Fact]
    public void FirstLevelIsWonByTapping()
    {
        StartHome();
        Do("click OnUIStartClick", "wait 2");
        Solve();
        Do("wait 3");
        Assert.Equal(2, LevelUtil.I.MyDatabase.MyLevel);
        Assert.Equal(Level.MedalType.Gold, LevelUtil.I.MyDatabase.GetLevelMedal(1));
    }
}
