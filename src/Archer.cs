/*
 * Drives a ranged enemy that replaces BaseEnemy's melee Update. While alive, it checks each frame
 * whether it can see the player from the arrow spawn point and turns toward the player when it
 * can. Within range it halts the agent and fires the Shoot trigger, and a coroutine allows the
 * next shot after shootingDelay. Out of range or sight, it walks toward a random offset around the
 * player, snapped onto the navmesh. The public ShootArrow, ActivateArrow and CanMove methods spawn
 * an arrow, toggle the held arrow object and gate movement.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class Archer : BaseEnemy
{
    [SerializeField]
    private Transform arrowSpawn;
    [SerializeField]
    private GameObject arrowPrefab;
    [SerializeField]
    private float shootingDelay;
    [SerializeField]
    private float range;
    [SerializeField]
    private float turnSpeed;
    [SerializeField]
    private float minStance;
    [SerializeField]
    private float maxStance;
    [SerializeField]
    GameObject arrow;
    Vector3 stance;

    int navmeshMask;

    Transform target;
    bool canShoot = true;

    [SerializeField]
    PlayerTracker playerTracker;
   

    void FaceTarget(Vector3 destination)
    {
        Vector3 lookPos = destination - transform.position;
        // Flattening the vector limits turning to the vertical axis, so the archer never tilts up
        // or down toward the player.
        lookPos.y = 0;
        Quaternion rotation = Quaternion.LookRotation(lookPos);
        // The Slerp factor is a fixed fraction per frame, not per second. For example, turnSpeed
        // 0.1 closes 10% of the remaining angle each frame. At timeScale 0 the archer does not
        // turn.
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, turnSpeed * Time.timeScale);
    }

    private void Start()
    {
        // This value is passed as the area mask to NavMesh.SamplePosition in SetDestination.
        navmeshMask = 7;
        playerTracker.enabled = false;
        GetStance();
    }

    void GetStance()
    {
        // Picks a point inside a sphere and scales it to between minStance and maxStance. A
        // negative height is mirrored so the offset never sits below the player: (0.5,-0.3,0.2)*4
        // = (2,-1.2,0.8) becomes (2,1.2,0.8).
        stance = Random.insideUnitSphere * Random.Range(minStance, maxStance);
        if (stance.y < 0)
        {
            stance.y *= -1;
        }
    }

    public override void Update()
    {
        if (IsAlive())
        {
            float dist = Vector3.Distance(player.transform.position, transform.position);

            // Sight requires the linecast to hit something and the root of the first hit to be
            // named "Player". Any other collider in between blocks sight.
            bool inSight = Physics.Linecast(arrowSpawn.position, player.transform.position, out RaycastHit hit, playerMask) && hit.transform.root.name == "Player";

            if (inSight)
            {
                FaceTarget(player.transform.position);
            }

            if (dist <= range && inSight)
            {
                playerTracker.enabled = true;
                if (canShoot)
                {
                    anim.SetBool("Idle", false);
                    anim.SetBool("Moving", false);
                    // Setting the destination to its own position stops the agent in place while
                    // it shoots.
                    agent.destination = transform.position;
                    anim.SetTrigger("Shoot");
                    canShoot = false;
                    StartCoroutine("ShootingDelay");
                }
                // Returning here skips the movement branch, so the archer stands still while the
                // player stays in range and sight, even during the shot cooldown.
                return;
            }
            else
            {
                // The idle pose set here is overwritten just below whenever canMove is true.
                if (DestinationReached())
                {
                    anim.SetBool("Idle", true);
                    anim.SetBool("Moving", false);
                }
                playerTracker.enabled = false;
                if (canMove)
                {
                    anim.SetBool("Idle", false);
                    anim.SetBool("Moving", true);
                    SetDestination();
                }
            }
        }
    }

    bool DestinationReached()
    {
        // The destination counts as reached within 0.1 units.
        if (Vector3.Distance(transform.position, agent.destination) < 0.1)
        {
            return true;
        }
        return false;
    }

    public void ShootArrow()
    {
        Instantiate(arrowPrefab, arrowSpawn.position, arrowSpawn.rotation);
    }

    public void ActivateArrow(int active)
    {
        arrow.SetActive(active != 0);
    }

    public void CanMove(int move)
    {
        canMove = move != 0;
    }

    void SetDestination()
    {
        NavMeshHit hit;
        float extent = 2;
        // The search radius grows by 1 from 2. If no navmesh point is found by radius 20, the
        // check at 21 picks a new stance, and no destination is set until a later frame.
        while (!NavMesh.SamplePosition(player.transform.position + stance, out hit, extent, navmeshMask))
        {
            extent++;
            if (extent > 20)
            {
                GetStance();
                return;
            }
        }

        agent.destination = hit.position;
    }

    IEnumerator ShootingDelay()
    {
        yield return new WaitForSeconds(shootingDelay);
        canShoot = true;
    }
}
