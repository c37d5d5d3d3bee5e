using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class EnemyTests : Play
{
    [Fact]
    public void MeleeEnemyRunsInHitsOncePerAttackThenWalksForAggroPause()
    {
        Arena();
        BaseEnemy enemy = Spawn(0, new Vector3(0, 0, 10));
        NavMeshAgent agent = enemy.GetComponent<NavMeshAgent>();
        Do("wait 1");
        Assert.Equal(4f, agent.speed);
        Assert.True(enemy.transform.position.z < 6.5f);
        WaitFor("run attack");
        Do("wait 0.7");
        Assert.Equal(1, Count("took some damage10"));
        Assert.Equal("90", Text("Health"));
        Assert.Equal(2f, agent.speed);
        WaitFor("static attack");
        Do("wait 0.7");
        Assert.Equal("75", Text("Health"));
        Do("move s 1");
        Assert.Equal(2f, agent.speed);
        Do("move s 1.2");
        Assert.Equal(4f, agent.speed);
    }

    [Fact]
    public void EnemyDiesStopsAndDespawnsOrBurstsIntoGibsWhenOverkilled()
    {
        Arena();
        BaseEnemy enemy = Spawn(0, new Vector3(0, 0, 20));
        Do("wait 0.1");
        enemy.TakeDamage(50);
        Assert.False(enemy.IsAlive());
        Assert.True(enemy.GetComponent<NavMeshAgent>().isStopped);
        Assert.False(enemy.GetComponent<CapsuleCollider>().enabled);
        Assert.True(enemy.anim.GetBool("die"));
        Assert.Equal(0, Live("Gibs(Clone)"));
        Do("wait 2.9");
        Assert.True(enemy);
        Do("wait 0.2");
        Assert.False(enemy);

        BaseEnemy overkilled = Spawn(0, new Vector3(0, 0, 20));
        Do("wait 0.1");
        overkilled.TakeDamage(80);
        Assert.Equal(1, Live("Gibs(Clone)"));
        Do("wait 0.04");
        Assert.False(overkilled);
    }

    [Fact]
    public void ArcherStopsFacesAndShootsArrowsThatHurtThePlayerOrStickInTheGround()
    {
        Arena();
        BaseEnemy archer = Spawn(1, new Vector3(0, 0, -25));
        WaitFor("sound: bow");
        Assert.InRange(Vector3.Distance(archer.transform.position, Player.position), 5, 15);
        Vector3 toPlayer = Player.position - archer.transform.position;
        Assert.True(Vector3.Dot(archer.transform.forward, new Vector3(toPlayer.x, 0, toPlayer.z).normalized) > 0.95f);
        Vector3 stand = archer.transform.position;
        WaitFor("sound: arrow hit");
        Assert.Equal("90", Text("Health"));
        Assert.Equal(stand, archer.transform.position);

        int bows = Count("sound: bow");
        for (int i = 0; i < 500 && Count("sound: bow") == bows; i++) Do("wait 0.02");
        Player.position += new Vector3(6, 0, 0);
        WaitFor("sound: arrow thud");
        GameObject arrow = GameObject.Find("ArrowProjectile(Clone)");
        Vector3 stuck = arrow.transform.position;
        Do("wait 1");
        Assert.Equal(stuck, arrow.transform.position);

        // the player off the navmesh: the game runs on; an arrow that misses is gone past its range
        Player.position = new Vector3(100, 1, 0);
        Thread frames = new Thread(() => Do("wait 2")) { IsBackground = true };
        frames.Start();
        Assert.True(frames.Join(10000));
        ArrowController[] before = Object.FindObjectsOfType<ArrowController>();
        archer.transform.rotation = Quaternion.Euler(-45, 0, 0);
        ((Archer)archer).ShootArrow();
        ArrowController missed = Object.FindObjectsOfType<ArrowController>().Except(before).Single();
        Do("wait 3");
        Assert.True(missed.transform.position.y > 30);
        Do("wait 0.5");
        Assert.False(missed);
    }

    [Fact]
    public void WavesSpawnAtTheNearestEnabledSpawnersWithinLimitsAndEndInAWin()
    {
        Do("click Arena", "wait 1.9");
        Assert.Null(GameObject.Find("Wave"));
        Do("wait 0.2");
        Assert.Equal("Wave 1", Text("Wave"));
        Assert.Equal("2", Text("Remaining"));
        Vector3[] allowed = { new Vector3(-2, 0, -26), new Vector3(-19, 0, 20) };
        for (int wave = 1; wave <= 2; wave++)
        {
            int kills = 0, total = wave == 1 ? 2 : 3;
            while (kills < total)
            {
                Do("wait 0.02");
                BaseEnemy[] alive = Object.FindObjectsOfType<BaseEnemy>().Where(e => e.IsAlive()).ToArray();
                Assert.True(alive.Length <= 2);
                foreach (BaseEnemy enemy in alive.Where(e => wave == 1))
                    Assert.Contains(allowed, p => Vector3.Distance(p, enemy.transform.position) < 2);
                if (alive.Length == 0) continue;
                alive[0].TakeDamage(1000);
                kills++;
                Do("wait 0.02");
                Assert.Equal((total - kills).ToString(), Text("Remaining"));
            }
            Do("wait 2.9");
            Assert.DoesNotContain(wave == 1 ? "Wave 2 starting!" : "Game won!", Log);
            Assert.Null(GameObject.Find("WinScreen"));
            Do("wait 0.2");
            Assert.Contains(wave == 1 ? "Wave 2 starting!" : "Game won!", Log);
        }
        Assert.Contains("Spawned new enemy! | Total:3/3", Log);
        Assert.DoesNotContain("Total:4", Log);
        Assert.True(GameObject.Find("WinScreen").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Do("press escape", "release escape", "press escape", "release escape");
        Assert.Equal(0f, Time.timeScale);
        Assert.Null(GameObject.Find("ActiveScreen"));
    }

    [Fact]
    public void PatrollerWandersAndWaitsThenChasesAndAttacksInRange()
    {
        Arena();
        Transform patroller = GameObject.Find("Patroller").transform;
        int still = 0;
        Vector3 last = patroller.position, start = last;
        for (int i = 0; i < 80; i++)
        {
            Do("wait 0.1");
            if (patroller.position == last) still++;
            last = patroller.position;
        }
        Assert.True(Vector3.Distance(start, last) > 0.5f);
        Assert.InRange(still, 5, 70);
        // each later wait lasts at least waitAroundMin (1 s), less the last steps into the point
        for (int i = 0, run = 0; i < 600; i++)
        {
            Do("wait 0.02");
            if (patroller.position == last) run++;
            else { Assert.True(run == 0 || run > 30, run + " frames"); run = 0; }
            last = patroller.position;
        }

        patroller.position = Player.position + new Vector3(0, -1, 6);
        Do("wait 1");
        Assert.True(Vector3.Distance(patroller.position, Player.position) < 5.5f);
        Assert.DoesNotContain("Attack!", Log);
        WaitFor("Attack!");
        Do("wait 2.3");
        Assert.Equal(3, Count("Attack!"));
    }
}
