using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// each test starts the example as the program does, then types its commands and reads what it prints
public abstract class Play
{
    /// <summary>
    /// Console output is the only record the asserts read, so it is captured per test.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// Output is redirected and the seed fixed before Start, so startup prints are captured and
    /// random choices repeat from run to run.
    /// </summary>
    protected Play()
    {
        // SetOut is process-wide, which is why the assembly attribute stops tests running in
        // parallel.
        Console.SetOut(output);
        UnityEngine.Random.InitState(7);
        Game.Start();
    }

    protected void Do(params string[] lines)
    {
        foreach (string line in lines) Game.Command(line);
    }

    protected string Log => output.ToString();
    /// <summary>
    /// Splitting yields one more piece than there are matches: "a-a" split on "a" gives 3 pieces,
    /// so Count is 2.
    /// </summary>
    protected int Count(string line) => Log.Split(line).Length - 1;

    // runs frames until the line is printed, for at most 10 s
    protected void WaitFor(string line)
    {
        // On timeout this returns quietly; the caller's next assert is what fails.
        for (int i = 0; i < 500 && !Log.Contains(line); i++) Do("wait 0.02");
    }
    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static string Text(string name) => Find<TextMeshProUGUI>(name).text;
    protected static Transform Player => GameObject.Find("Player").transform;
    protected static float Facing => Mathf.Atan2(Player.forward.x, Player.forward.z) * Mathf.Rad2Deg;

    /// <summary>
    /// Names match exactly, so instantiated copies must be counted with their "(Clone)" suffix.
    /// </summary>
    protected static int Live(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

    // an enemy from the wave system's own prefabs, placed as its spawners do
    protected static BaseEnemy Spawn(int prefab, Vector3 position)
    {
        GameSystem system = Find<GameSystem>("GameController");
        // The private field is read by name, so renaming it fails only at run time.
        GameObject[] prefabs = (GameObject[])typeof(GameSystem).GetField("enemyPrefabs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(system);
        return Object.Instantiate(prefabs[prefab], position, Quaternion.identity).GetComponent<BaseEnemy>();
    }

    // the arena with wave spawning paused, for tests that need no enemies
    protected void Arena()
    {
        Do("click Arena", "wait 0.02");
        // The controller is looked up one frame after the click; spawning is paused before any
        // wave can start.
        Find<GameSystem>("GameController").PauseEnemySpawning(true);
    }
}
