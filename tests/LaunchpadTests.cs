using Xunit;

/// <summary>
/// Still on the pad, far beyond the jump height the player tests allow.
/// </summary>
public class LaunchpadTests : Play
{
    [Fact]
    public void SteppingOnThePadPlaysItsSoundAndThrowsThePlayerUpUntilItLandsOnTheFloor()
    {
        Arena();
        Do("look -90 0", "move w 1", "wait 0.2");
        Assert.Contains("sound: launchpad", Log);
        Assert.True(Player.position.y > 2.5f);
        Do("move w 1", "wait 3");
        Assert.True(Player.position.x < -7.5f);
        Assert.InRange(Player.position.y, 0.95f, 1.05f);
    }
}
