/*
 * Runs wave-based enemy spawning. Start schedules the first wave after 2 seconds, and
 * StartNextWave advances the wave number and resets the counters. While a wave is active, Update
 * culls dead enemies, spawns new ones on a timer, and ends the wave once kills reach the wave's
 * total. EndWave schedules the next wave after 3 seconds or, after the last wave, the win event.
 * Spawners are ranked by distance from the player: the nearest closestSpawnersDisabled are
 * skipped, and up to maxActiveSpawners beyond them each get a random group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GameSystem : MonoBehaviour
{
    private List<GameObject> aliveEnemies = new List<GameObject>();
    private bool enemySpawningActive = true;

    [SerializeField]
    GameObject playerObj;

    [SerializeField]
    private GameObject[] enemyPrefabs;
    [SerializeField]
    private int closestSpawnersDisabled;
    [SerializeField]
    private Transform[] monsterSpawners;

    [SerializeField]
    private WaveConfig[] waves;
    private int currentWaveNum;
    private WaveConfig currentWave
    {
        // currentWaveNum is 1-based and starts at 0, so this is valid only after StartNextWave has
        // run. gameActive keeps Update from reading it earlier.
        get { return waves[currentWaveNum-1]; }
    }

    private int enemiesSpawned;
    private int enemiesKilled;
    
    private float timer;

    private bool gameActive;

    [SerializeField]
    private UnityEventInt updateDeaths;

    [SerializeField]
    private UnityEventInt onShowWave;

    [SerializeField]
    private UnityEvent onWin;

    
    void Start()
    {
        // With an empty waves array no wave is ever scheduled.
        if (currentWaveNum < waves.Length) { Invoke(nameof(StartNextWave), 2f); }
    }

    void Update()
    {
        if (!gameActive) { return; }
        HandleWave();
        // EndWave clears gameActive, so it runs once per wave.
        if (enemiesKilled >= currentWave.enemiesTotal) { EndWave(); }
    }

    void HandleWave()
    {
        //remove dead enemies            
        int nKils = aliveEnemies.RemoveAll(enemy => enemy == null || !enemy.GetComponent<BaseEnemy>().IsAlive());
        // Destroyed objects and enemies whose BaseEnemy reports them dead count as kills. Example:
        // total 10, kills going from 3 to 5 reports 5 remaining.
        if (nKils > 0)
        {
            enemiesKilled += nKils;
            updateDeaths.Invoke(currentWave.enemiesTotal - enemiesKilled);
        }

        //if spawning active, more enemies allowed, and spawn time has passed,
        if (enemySpawningActive && IsRoomForMoreEnemies())
        { 
            // The timer advances only while there is room for more enemies.
            timer += Time.deltaTime;
            if(timer > currentWave.enemySpawnInterval)
            {
                

                // Subtracting keeps the overshoot. Example: interval 3 and timer 3.2 leaves 0.2
                // toward the next spawn.
                timer -= currentWave.enemySpawnInterval;

                //Order spawnpoints by distance

                var spawnpoints = new SortedDictionary<float, int>();

                for (int i = 0; i < monsterSpawners.Length; i++)
                {
                    float distance = (playerObj.transform.position - monsterSpawners[i].position).magnitude;
                    // Distances are dictionary keys, so each must be unique; SortedDictionary.Add
                    // throws on a duplicate key.
                    spawnpoints.Add(distance, i);
                }

                int count = 0;
                //spawn group at selected spawn points        
                foreach (KeyValuePair<float,int> entry in spawnpoints)
                {
                    count++;
                    // Example: 2 disabled and 3 active means the 3rd, 4th and 5th nearest spawners
                    // are used, and the 6th ends the loop.
                    if (count > closestSpawnersDisabled + currentWave.maxActiveSpawners) { return; }
                    if (count > closestSpawnersDisabled)
                    {
                        Transform spawnpoint = monsterSpawners[entry.Value];

                        // The integer Random.Range excludes its upper bound, so a group holds 0 to
                        // maxGroupSize enemies and may be empty.
                        int groupSize = Random.Range(0, currentWave.maxGroupSize + 1);

                        for (int i = 0; i < groupSize; i++)
                        {

                            SpawnEnemy(spawnpoint);
                            // Stops partway through a group once the wave total or the alive limit
                            // is reached.
                            if (!IsRoomForMoreEnemies()) { break; }
                        }

                        if (!IsRoomForMoreEnemies())
                        {
                            return;
                        }
                        

                    }              

                }


            }
        }
    }

    void StartNextWave()
    {
        gameActive = true;
        currentWaveNum++;
        timer = 0;
        enemiesKilled = 0;
        enemiesSpawned = 0;
        updateDeaths.Invoke(currentWave.enemiesTotal);
        onShowWave.Invoke(currentWaveNum);
        Debug.Log("-----");
        Debug.Log("Wave " + currentWaveNum + " starting!");
    }

    void EndWave()
    {
        gameActive = false;
        if (currentWaveNum < waves.Length) { Invoke(nameof(StartNextWave), 3f); }
        else { Invoke(nameof(GameWon), 3f); }
        Debug.Log("Wave " + currentWaveNum + " ended!");

    }

    bool IsRoomForMoreEnemies()
    {        
        // Two caps apply: the total spawned this wave and the number alive at once.
        return enemiesSpawned < currentWave.enemiesTotal && aliveEnemies.Count < currentWave.enemyLimit;
    }

    void SpawnEnemy(Transform spawnpoint)
    {
        enemiesSpawned++;

        // Picks a random prefab. Each prefab must carry a BaseEnemy, because HandleWave reads it
        // to detect deaths.
        aliveEnemies.Add(Instantiate(enemyPrefabs[Random.Range(0,enemyPrefabs.Length)], spawnpoint.position, spawnpoint.rotation));
        Debug.Log("Spawned new enemy! | Total:" + enemiesSpawned + "/" + currentWave.enemiesTotal + ", Active:" + aliveEnemies.Count + "/" + currentWave.enemyLimit);      
    }

    public void PauseEnemySpawning(bool pause)
    {
        enemySpawningActive = !pause;
    }

    void GameWon()
    {
        onWin.Invoke();
    }

}
