/*
 * Asset holding one wave's settings for GameSystem: how many enemies to spawn in total, how many
 * may be alive at once, the spawn interval, how many spawners beyond the disabled nearest ones to
 * use (1 to 7), and the largest random group size.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WaveConfig",menuName = "ScriptableObjects/BaseWaveConfig",order = 1)]
public class WaveConfig : ScriptableObject
{
    [SerializeField]
    public int enemiesTotal;

    [SerializeField]
    public int enemyLimit;

    [SerializeField]
    public float enemySpawnInterval;

    [SerializeField]
    [Range(1,7)]
    public int maxActiveSpawners;

    /// <summary>
    /// Each spawner's group is drawn from 0 up to and including this value.
    /// </summary>
    [SerializeField]
    public int maxGroupSize;

}
