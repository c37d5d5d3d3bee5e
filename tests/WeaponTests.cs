/*
 * Tests weapon handling in the arena. The pistol is held at the start, and walking 0.8 toward +x
 * picks up the M2. The tests cover scroll and Q switching, the delay before a new weapon fires,
 * pistol ammo, effects and the hole limit, damage and recoil, M2 melee range, launcher reloading,
 * and health and ammo pickups that respawn.
 */
using UnityEngine;
using Xunit;

public class WeaponTests : Play
{
    public WeaponTests() { Arena(); }

    static GameObject Weapon(string name) => Player.Find("Cameras/" + name).gameObject;
    /// <summary>
    /// A click that comes sooner than the equip time after a switch fires nothing.
    /// </summary>
    void Click(string button = "leftButton") => Do("press " + button, "release " + button);

    [Fact]
    public void ScrollCyclesAvailableWeaponsOnlyAndQSwapsBackAfterEquipTime()
    {
        Do("look 90 0", "move w 0.8");
        Assert.True(Weapon("M2").activeSelf);
        Assert.Equal("60", Text("Ammo"));
        Do("scroll 1");
        Assert.True(Weapon("Pistol").activeSelf);
        Assert.Equal("12", Text("Ammo"));
        Do("scroll -1");
        Assert.True(Weapon("M2").activeSelf);
        // Q goes back to the weapon held before, the pistol, which fires only after a 0.5 s wait.
        Do("press q", "release q");
        Assert.True(Weapon("Pistol").activeSelf);
        Click();
        Assert.DoesNotContain("Pistol shot", Log);
        Do("wait 0.5");
        Click();
        Assert.Contains("Pistol shot", Log);
    }

    [Fact]
    public void HealthPickupHealsUpToMaxOrStaysAndAmmoRefillsUpToMaxAndBothRespawn()
    {
        // At full health the pickup stays. After 10 damage, stepping off and back on heals to the
        // 100 cap, and the pickup is gone until it respawns within 5 s.
        Do("look 180 0", "move w 0.8", "wait 0.1");
        Assert.DoesNotContain("sound: HealthPickup", Log);
        Assert.Equal(1, Live("HealthPickup(Clone)"));

        Player.GetComponent<PlayerInteraction>().TakeDamage(10);
        Do("move s 0.4", "move w 0.4", "wait 0.1");
        Assert.Equal("100", Text("Health"));
        Assert.Equal(0, Live("HealthPickup(Clone)"));
        Do("wait 5");
        Assert.Equal(1, Live("HealthPickup(Clone)"));

        // One shot leaves 11, and the ammo pickup raises the display to 23 while the M2 stays at
        // 60. The respawned pickup then stops at 24.
        Click();
        Do("move w 0.8", "wait 0.1");
        Assert.Contains("sound: AmmoPickup", Log);
        Assert.Equal("23", Text("Ammo"));
        Assert.Equal(60, Weapon("M2").GetComponent<BaseWeapon>().currentAmmo);
        Do("wait 5", "move s 0.4", "move w 0.4", "wait 0.1");
        Assert.Equal("24", Text("Ammo"));
    }

    [Fact]
    public void PistolShotSpendsAmmoFlashesEjectsAndMarksTheWallWithinDecalLimit()
    {
        Do("wait 0.5");
        Click();
        Assert.Equal("11", Text("Ammo"));
        Assert.Contains("sound: Pistol shot", Log);
        Assert.Contains("particles: MuzzleFlash x10", Log);
        Assert.Equal(1, Live("Shell(Clone)"));
        Assert.Equal(1, Live("WallImpact(Clone)"));
        Assert.Equal(1, Live("BulletHole(Clone)"));
        // This click comes too early to fire. The 11 spaced clicks that follow empty all 12
        // rounds, yet only 10 bullet holes remain.
        Click();
        Assert.Equal(1, Count("Pistol shot"));
        for (int i = 0; i < 11; i++) { Do("wait 0.3"); Click(); }
        Do("wait 0.02");
        Assert.Equal(10, Live("BulletHole(Clone)"));
        Assert.Equal("0", Text("Ammo"));
        Do("wait 0.3");
        Click();
        Assert.Equal(12, Count("Pistol shot"));
        Assert.Contains("sound: Pistol empty", Log);
    }

    [Fact]
    public void PistolDamagesEnemiesTwiceOnTheHeadAndPushesThePlayerInTheAir()
    {
        Do("wait 0.5");
        Spawn(0, new Vector3(0, 0, 8)).GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped = true;
        Click();
        // The log is expected to show 40 after a body shot and 20 after the aim is raised 2.2 onto
        // the head.
        Assert.Contains("\n40\n", Log);
        Do("wait 0.3", "look 0 2.2");
        Click();
        Assert.Contains("\n20\n", Log);

        // Facing is 0, along +z, so a shot fired in mid-air should push the player back to
        // negative z.
        Do("look 0 -2.2", "press space", "wait 0.1", "release space", "wait 0.3");
        Click();
        Do("wait 0.1");
        Assert.True(Player.position.z < -0.2f);
    }

    [Fact]
    public void M2ShootsAndMeleesOnlyWithinRange()
    {
        Do("look 90 0", "move w 0.8", "wait 0.5", "look -90 0");
        Click();
        Assert.Contains("sound: M2 shot", Log);
        Assert.Equal("59", Text("Ammo"));

        // Spawned 5 ahead, the enemy is out of melee reach and no hit is logged. At 1.5 ahead, the
        // melee logs -10.
        BaseEnemy far = Spawn(1, Player.position + new Vector3(0, -1, 5));
        Do("wait 0.2", "press rightButton", "wait 0.3", "release rightButton");
        Assert.DoesNotContain("\n-10\n", Log);
        Assert.DoesNotContain("\n10\n", Log);
        Object.Destroy(far.gameObject);
        Spawn(1, Player.position + new Vector3(0, -1, 1.5f));
        Do("wait 0.6", "press rightButton", "wait 0.3", "release rightButton");
        Assert.Contains("\n-10\n", Log);
    }

    [Fact]
    public void LauncherFiresOnlyWhileLoadedAndSecondaryReloads()
    {
        Do("look 90 0", "move w 1.8", "wait 0.6");
        Click();
        Assert.Equal(1, Live("Rocket(Clone)"));
        Assert.False(Player.Find("Cameras/Launcher/MissileHat").gameObject.activeSelf);
        Assert.True(GameObject.Find("Rocket(Clone)").GetComponent<Rigidbody>().velocity.x > 25);
        Do("wait 1.1");
        // The empty launcher fires nothing until the right button reloads it and shows the missile
        // again.
        Click();
        Assert.Equal(1, Live("Rocket(Clone)"));
        Click("rightButton");
        Assert.True(Player.Find("Cameras/Launcher/MissileHat").gameObject.activeSelf);
        Do("wait 1.1");
        Click();
        Assert.Equal(2, Live("Rocket(Clone)"));
    }
}
