/*
 * Standalone enemy that picks a behaviour each frame from overlap spheres. Player-layer colliders
 * within attackRange trigger an attack, within sightRange a chase, and otherwise it patrols.
 * Friendly units, and any unit with no Player object, only patrol; a dying unit does nothing.
 * Patrolling picks a random ground point by raycasting down, walks there, then waits a random time
 * through Invoke before choosing again. Attacks are spaced by attackTime, and death removes the
 * object after dyingTime.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyController : MonoBehaviour
{
    private GameObject playerObj;
    private Transform player;
    
    public bool allowPatroling = true;
    public float maxHealth;
    private float health;


    public LayerMask groundLayer;
    public LayerMask playerLayer;

    public float wanderRange;
    public float waitAroundMin;
    public float waitAroundMax;

    private bool waiting;
    private Vector3 destination;
    private bool destinationSet;
    public bool friendly;
    

    public float sightRange;
    public float attackRange;
    public float attackTime;
    public float attackDamage;

    private bool midAttack; //allows to skip updates    
    private bool attacking;

    public float dyingTime;
    private bool dying; //allows to skip actions when entity is dying

    private NavMeshAgent agent;

    // Start is called before the first frame update
    void Start()
    {
        playerObj = GameObject.Find("Player");
        if (playerObj)
        {
            player = playerObj.transform;
        } else
        {
            // With no Player object the unit is marked friendly, so the null player transform is
            // never read.
            friendly = true;
        }

        agent = GetComponent<NavMeshAgent>();

        health = maxHealth;
    }

    // Update is called once per frame
    void Update()
    {
        if (dying) return;

        if (friendly)
        {
            HandlePatroling();
            return;
        }

        // CheckSphere ignores line of sight. The attack sphere is tested first, so if attackRange
        // is at least sightRange, the unit never chases.
        if (Physics.CheckSphere(transform.position, attackRange, playerLayer))
        {
            HandleAttacking();
        } else if (Physics.CheckSphere(transform.position, sightRange, playerLayer))
        {
            HandleChasing();
        } else
        {
            HandlePatroling();
        }
    }

    private float DistanceFrom(Vector3 pos)
    {
        return (transform.position - pos).magnitude;
    }

    private void SetDestination(Vector3 pos)
    {
        agent.SetDestination(pos);
    }

    private void LookAt(Vector3 target)
    {
        transform.LookAt(target);
    }

    private void HandlePatroling()
    {
        attacking = false;
        if (!allowPatroling)
        {
            return;
        }

        // A new point is chosen only when none is set and the unit is not waiting. A failed ground
        // raycast leaves destinationSet false, so it retries next frame.
        if (!destinationSet && !waiting)
        {
            ChooseNextDestination();
        }

        // Arrival means within 0.5 units in full 3D distance, so the ground point must be close to
        // the unit's pivot height.
        if (!waiting && DistanceFrom(destination) < 0.5)
        {
            destinationSet = false;
            waiting = true;
            Invoke("StopWaiting", Random.Range(waitAroundMin, waitAroundMax));
        }
    }

    private void StopWaiting()
    {
        waiting = false;
    }

    private void ChooseNextDestination()
    {

        Debug.Log("Trying to find new destination...");
        float randomZ = Random.Range(-wanderRange, wanderRange);
        float randomX = Random.Range(-wanderRange, wanderRange);
        // Starts 2.5 units above the current height. The 5-unit raycast therefore finds ground
        // between 2.5 above and 2.5 below the unit.
        destination = new Vector3(transform.position.x + randomX, transform.position.y + 2.5f, transform.position.z + randomZ);

        if (Physics.Raycast(destination, -transform.up, out RaycastHit hit, 5f, groundLayer)) { 
            destination = hit.point;
            SetDestination(destination);
            destinationSet = true;
            Debug.Log("new valid destination found!");
        }

    }

    private void HandleChasing()
    {
        attacking = true;
        // Clearing the flag makes patrolling choose a fresh point once the chase ends.
        destinationSet = false;
        SetDestination(player.position);
    }

    private void HandleAttacking()
    {
        //player in sightrange AND attackrange

        SetDestination(transform.position); //stop all momentum
        LookAt(player.position); //look at player


        if (!midAttack) //if not midattack (waiting for next attack)
        {
            // midAttack blocks further attacks until ResetAttack runs. Example: attackTime 1.5
            // allows at most one attack per 1.5 seconds.
            Attack();
            midAttack = true; //mid attack
            Invoke("ResetAttack", attackTime); //wait 

        }
    }

    private void Attack()
    {
        Debug.Log("Attack!");
    }

    private void ResetAttack()
    {
        midAttack = false;
    }

    private void TakeDamage(float damage)
    {
        Debug.Log("Damage taken!");
        // Health is clamped at 0 before the death check.
        health = Mathf.Max(0, health - damage); //update health
        if (health <= 0) //death check
        {
            Die();
        }
    }

    private void Die()
    {
        Debug.Log("dying...");
        // Update returns at once while dying, so the unit stops choosing any behaviour.
        dying = true;
        Invoke("RemoveEnemy", dyingTime);
    }

    private void RemoveEnemy()
    {
        Destroy(gameObject);
    }

}
