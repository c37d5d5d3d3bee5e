using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void MixerGetsSavedVolumesAndArenaLoadsWithWaveOne()
    {
        // Read before any click: startup alone must put the saved -20 into both mixer channels.
        Assert.True(Game.mixer.GetFloat("musicVolume", out float music) && music == -20);
        Assert.True(Game.mixer.GetFloat("fxVolume", out float fx) && fx == -20);
        Do("click Arena", "wait 2.5", "show");
        Assert.Contains("scene loaded: 1", Log);
        Assert.Contains("Wave: Wave 1", Log);
        Assert.Contains("screens: ActiveScreen", Log);
    }

    [Fact]
    public void ExitQuitsAndButtonsOffScreenDoNothing()
    {
        // TryAgain sits on the death screen, so from the menu the click must only log.
        Do("click TryAgain");
        Assert.Contains("no button TryAgain on screen", Log);
        Assert.False(Game.quit);
        Do("click Exit");
        Assert.True(Game.quit);
    }
}
