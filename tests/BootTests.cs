using Cores;
using Menus;
using SmartUnity.MenuManagers;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void FirstLaunchPlaysTheTutorial()
    {
        Boot();
        Run("seconds 6");
        Assert.Equal(Universes.UniverseList.Instance.Tutorial, Core.Instance.CurrentUniverse.UniversData);
        Assert.True(Menu<Score>.IsLoaded);
        Assert.True(Menu<TutorialOneFinger>.IsLoaded);
    }

    [Fact]
    public void SecondBootAgain()
    {
        Boot();
        Run("seconds 6");
        Assert.True(Menu<TutorialOneFinger>.IsLoaded);
    }
}
