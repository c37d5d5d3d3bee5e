/*
 * Tests the player controller in the arena, with wave spawning paused, by typing movement, look,
 * jump, crouch, damage and pause commands. Each test then checks positions, camera height, UI
 * text, cursor and time state, mixer values and printed lines. Facing reads 0 when the body looks
 * along +z and 90 when it looks along +x.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests : Play
{
    public PlayerTests() { Arena(); }

    /// <summary>
    /// The tests count a local height of the Cameras child below 0.35 as crouched and above 0.55 as
    /// standing.
    /// </summary>
    static float CameraHeight => Player.Find("Cameras").localPosition.y;

    [Fact]
    public void WalksAlongFacingJumpsOnlyFromTheGroundAndLands()
    {
        Do("look 90 0", "move w 1", "wait 0.2");
        Assert.InRange(Player.position.x, 4.5f, 5.5f);
        Assert.InRange(Player.position.z, -0.1f, 0.1f);

        Do("press space", "wait 0.3", "release space");
        Assert.True(Player.position.y > 1.5f);
        // The player is still in the air here, so this second press must not jump: one jump sound
        // and a landing near y 1 are expected.
        Do("press space", "release space", "wait 1.5");
        Assert.Equal(1, Count("sound: jump"));
        Assert.InRange(Player.position.y, 0.95f, 1.05f);
    }

    [Fact]
    public void CrouchLowersAndSlowsAndStandsOnlyOutFromUnderALowCeiling()
    {
        Do("press leftCtrl", "wait 0.5");
        Assert.True(CameraHeight < 0.35f);
        // This turn and walk end at x near -10, under a low ceiling. Releasing Ctrl there keeps
        // the camera low, and it rises only after walking back out.
        Do("look -51.3 0", "move w 5.1", "release leftCtrl", "wait 0.5");
        Assert.InRange(Player.position.x, -10.5f, -9.5f);
        Assert.True(CameraHeight < 0.35f);
        Do("move s 2", "wait 0.5");
        Assert.True(CameraHeight > 0.55f);
        Assert.InRange(Player.position.y, 0.95f, 1.05f);
    }

    [Fact]
    public void MouseTurnsBodyAndPitchesCameraClampedAndSensitivitySliderScales()
    {
        // A pitch of 200 overshoots vertical, so a forward y near 1 shows the pitch is clamped
        // while the yaw stays at 30.
        Do("look 30 0", "look 0 200");
        Assert.InRange(Facing, 29.5f, 30.5f);
        Assert.InRange(Player.Find("Cameras").forward.y, 0.99f, 1f);
        // After the Sensitivity slider is set to 100, a look of 10 turns the body from 30 to 50,
        // so this setting doubles the turn.
        Do("press escape", "release escape", "slider Sensitivity 100", "press escape", "release escape", "look 10 0");
        Assert.InRange(Facing, 49.5f, 50.5f);
    }

    [Fact]
    public void DamageLowersHealthAndDeathStopsThePlayerUntilTryAgain()
    {
        PlayerInteraction player = Player.GetComponent<PlayerInteraction>();
        // Health starts at 100, so 30 damage leaves 70, and the next 80 is more than remains and
        // kills the player.
        player.TakeDamage(30);
        Assert.Equal("70", Text("Health"));
        Assert.Contains("sound: hurt", Log);

        player.TakeDamage(80);
        Assert.Contains("sound: death", Log);
        Assert.True(GameObject.Find("DeathScreen").activeSelf);
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Null(GameObject.Find("Pistol"));
        // While dead, these inputs must change nothing: the player stays at the spawn point,
        // facing stays 0 and no pause menu opens.
        Do("move w 1", "look 40 0", "press escape", "release escape");
        Assert.Equal(new Vector3(0, 1, 0), Player.position);
        Assert.Equal(0f, Facing, 2);
        Assert.Null(GameObject.Find("PauseMenu"));

        Do("click TryAgain", "wait 0.1");
        Assert.Equal("100", Text("Health"));
        Assert.NotNull(GameObject.Find("Pistol"));
        Player.GetComponent<PlayerInteraction>().TakeDamage(200);
        Do("click ReturnToMenu");
        Assert.NotNull(GameObject.Find("Arena"));
    }

    [Fact]
    public void PauseStopsTimeWeaponAndControlsUntilResumedAndSetsTheMixer()
    {
        // The 0.6 s wait lets the pistol become ready, so a click fires only after resuming. While
        // paused, the click, move and look are all ignored.
        Do("wait 0.6", "press escape", "release escape");
        Assert.True(GameObject.Find("PauseMenu").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Cursor.visible);
        Do("press leftButton", "release leftButton", "move w 1", "look 30 0", "wait 3");
        Assert.DoesNotContain("Pistol shot", Log);
        Assert.DoesNotContain("Wave 1", Log);
        Assert.Equal(new Vector3(0, 1, 0), Player.position);
        Do("slider Music -5", "slider Effects -7");
        Assert.True(Game.mixer.GetFloat("musicVolume", out float music) && music == -5);
        Assert.True(Game.mixer.GetFloat("fxVolume", out float fx) && fx == -7);

        Do("press escape", "release escape", "wait 0.6", "press leftButton", "release leftButton", "move w 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("PauseMenu"));
        Assert.Contains("Pistol shot", Log);
        Assert.True(Player.position.z > 4);
    }
}
