using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void StartUpShowsTheMainMenuWithQualityFromMemory()
    {
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(1, Game.Settings.RunCount);
        int expected = SystemInfo.systemMemorySize > 1024 ? 1 : 0;
        Assert.Equal(expected, Game.Settings.GraphicsQuality);
        Assert.Equal(expected, QualitySettings.GetQualityLevel());
        Assert.Contains("CreditValue: 1000", Host.Screen());
    }
}
