/*
 * Tests the arena's two linked portals. Shots, arrows and the player that enter one portal must
 * leave through the other, and each portal's camera must feed the other portal's plane. A timer
 * closes and reopens the portals, and an unlinked portal must let nothing through.
 */
using UnityEngine;
using Xunit;

public class PortalTests : Play
{
    public PortalTests() { Arena(); }

    static PortalScript Portal(string name) => Find<PortalScript>(name);
    /// <summary>
    /// The _isOpen value on the Screen material reads 1 while the portal is open and 0 once it is
    /// closed.
    /// </summary>
    static int ScreenOpen(string name) => GameObject.Find(name).transform.Find("Screen").GetComponent<MeshRenderer>().material.GetInt("_isOpen");

    void Shoot()
    {
        Do("wait 0.5", "press leftButton", "release leftButton");
    }

    [Fact]
    public void ShotsArrowsAndThePlayerPassFromOnePortalOutOfTheOther()
    {
        // Fired from the spawn point along +z, the bullet should come out of the other portal and
        // mark the wall near x 30, z -15.
        Shoot();
        Transform hole = GameObject.Find("BulletHole(Clone)").transform;
        Assert.InRange(hole.position.x, 29.9f, 30.1f);
        Assert.InRange(hole.position.z, -15.1f, -14.9f);

        Do("move w 2.6");
        Assert.True(Player.position.x > 17);
        Assert.InRange(Player.position.z, -15.5f, -14.5f);
        Assert.InRange(Facing, 89, 91);

        Player.position = new Vector3(0, 1, 18);
        // Prefab 1 shoots arrows at the player, and its arrow is expected to leave the far portal
        // moving along +x faster than 30.
        Spawn(1, new Vector3(0, 0, 4));
        WaitFor("hittin portal");
        Transform arrow = GameObject.Find("ArrowProjectile(Clone)").transform;
        Assert.True(arrow.position.x > 15);
        Assert.True(arrow.GetComponent<Rigidbody>().velocity.x > 30);

    }

    [Fact]
    public void PortalCamerasFollowTheViewThroughTheOtherAndShowOnItsPlane()
    {
        Do("wait 0.1");
        Camera camera = GameObject.Find("PortalA").transform.Find("Camera").GetComponent<Camera>();
        Assert.Equal(new Vector3(-15, 1.6f, -5), camera.transform.position);
        Assert.Equal(new Vector3(-1, 0, 0), camera.transform.forward);
        // The texture that portal A's camera renders into is the one shown on portal B's plane.
        Assert.Same(camera.targetTexture, GameObject.Find("PortalB").transform.Find("RenderPlane").GetComponent<MeshRenderer>().material.mainTexture);
        Assert.Null(GameObject.Find("ClosedSurface"));
    }

    [Fact]
    public void ControllerTimerOpensAndClosesThePortalsAndTheTimerCallsChangeIt()
    {
        Assert.Equal(1, ScreenOpen("PortalA"));
        // The portals close between 29.9 s and 30.1 s, and a closed portal takes the shot without
        // leaving a hole.
        Do("wait 29.9");
        Assert.True(Portal("PortalB").IsOpen());
        Do("wait 0.2");
        Assert.False(Portal("PortalB").IsOpen());
        Assert.Equal(0, ScreenOpen("PortalA"));
        Shoot();
        Assert.Null(GameObject.Find("BulletHole(Clone)"));

        Portal("PortalA").AdjustTimer(true);
        Do("wait 14.3");
        Assert.False(Portal("PortalA").IsOpen());
        Portal("PortalA").DisableTimer();
        Do("wait 0.04");
        Assert.True(Portal("PortalA").IsOpen());
        // With respawn off, portal A is expected to be closed at 9.9 s and open again by 10.1 s.
        Portal("PortalA").SetRespawn(false);
        Do("wait 9.9");
        Assert.False(Portal("PortalA").IsOpen());
        Do("wait 0.2");
        Assert.True(Portal("PortalA").IsOpen());
    }

    [Fact]
    public void UnlinkedPortalLetsNothingThrough()
    {
        Portal("PortalA").Unlink();
        Shoot();
        Assert.Null(GameObject.Find("BulletHole(Clone)"));
        // An unlinked portal does not carry the player across, so walking on takes the player past
        // z 10.5.
        Do("move w 2.2");
        Assert.True(Player.position.z > 10.5f);

        Player.position = new Vector3(0, 1, 18);
        Spawn(1, new Vector3(0, 0, 4));
        Do("wait 3");
        Assert.Contains("sound: bow", Log);
        Assert.DoesNotContain("hittin portal", Log);
        Assert.DoesNotContain("Exception", Log);
    }
}
