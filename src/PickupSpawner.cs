using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//handles spawning and respawning of pickups
public class PickupSpawner : MonoBehaviour
{
    [SerializeField]
    private GameObject pickup;//pickup prefab to spawn
    [SerializeField]
    private float respawnTime;

    private bool spawning;
    // Start is called before the first frame update
    void Start()
    {
        Spawn();
    }

    //spawn a new pickup as child of pickupspawner object
    public void Spawn()
    {
        // The pickup is parented here because an empty child list is what signals it was
        // collected; any other child would stop respawning.
        Instantiate(pickup, transform);
    }

    //watch for no children - which means has been picked up
    //need to check spawning so only one coroutine at a time
    void Update()
    {
        if(transform.childCount == 0 && !spawning)
        {
            spawning = true;
            StartCoroutine("Respawn");
        }
    }

    //wait then respawn
    IEnumerator Respawn()
    {
        yield return new WaitForSeconds(respawnTime);
        Spawn();
        // Cleared only after the new pickup exists, so Update can't start a second respawn
        // meanwhile.
        spawning = false;
    }
}
