using UnityEngine;

//opens and closes its portals on a timer, the way a pickup spawner respawns its pickup
public class PortalController : MonoBehaviour
{
    [SerializeField]
    PortalScript[] portals;
    [SerializeField]
    float openTime; //how long the portals stay open
    [SerializeField]
    float respawnTime; //how long they stay closed

    public bool hasPickup; //portals are open
    public bool spawnStarted; //timer runs for the current state
    public float timer;

    void Update()
    {
        if (!spawnStarted)
        {
            spawnStarted = true;
            timer = hasPickup ? openTime : respawnTime;
        }

        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            hasPickup = !hasPickup;
            spawnStarted = false;
        }

        foreach (PortalScript portal in portals)
        {
            portal.SetOpen(hasPickup);
        }
    }
}
