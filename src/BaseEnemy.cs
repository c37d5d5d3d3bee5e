/*
 * Base melee enemy. Each frame while alive it steers its NavMeshAgent at the player and, if the
 * player is within the first attack's range, starts the Attack coroutine. It picks the first
 * running or the first static attack depending on whether it is at run or walk speed. Attack
 * switches the weapon colliders on and off on the AttackSO's timings. HitDetected applies damage
 * once per attack, drops to walk speed, and restores run speed after aggroPause. TakeDamage counts
 * down HP, and Die stops the agent, may spawn gibs and starts Despawn. The Despawn coroutine
 * handle also serves as the alive flag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public abstract class BaseEnemy : MonoBehaviour
{
    [SerializeField]
    private float walkSpeed;
    [SerializeField]
    private float runSpeed;
    [SerializeField]
    private float attack2MoveSpeed;
    [SerializeField]
    private float maxHP;
    [SerializeField]
    private float aggroPause;
    [SerializeField]
    private AttackSO[] staticAttacks;
    [SerializeField]
    private AttackSO[] runningAttacks;
    [SerializeField]
    private float attackDelay;
    float currHP;

    [SerializeField]
    protected GameObject[] deactivate;
    protected GameObject player;
    protected NavMeshAgent agent;
    public Animator anim;

    bool attackHit;
    bool attacking;

    [SerializeField]
    protected LayerMask playerMask;

    int speedHash = Animator.StringToHash("speed");

    float currSpeed;

    Coroutine aggroWait;
    protected bool canMove = true;

    [SerializeField]
    float speedMultiplier;

    [SerializeField]
    CapsuleCollider enemyCollider;

    [SerializeField]
    float despawnTime;
    Coroutine despawning;

    AudioSource aSource;
    [SerializeField]
    AudioClip deathSound;

    [SerializeField]
    GameObject[] weaponColliders;

    [SerializeField]
    GameObject gibs;

    AttackSO currAttack;

    public GameObject impactPrefab;

    [SerializeField]
    float gibtreshold;

    public virtual void Awake()
    {
        player = GameObject.Find("Player");
        anim = GetComponentInChildren<Animator>();
        agent = GetComponent<NavMeshAgent>();
        aSource = GetComponent<AudioSource>();

        currHP = maxHP;

        // Only runSpeed is scaled, once, so every later comparison with currSpeed uses the scaled
        // value. walkSpeed is used as set.
        runSpeed *= speedMultiplier;
        anim.SetFloat("runMultiplier", speedMultiplier);
        // The enemy starts at run speed, which makes the running attack the first one available.
        setSpeed(runSpeed);

    }

    public bool IsAlive()
    {
        // The enemy counts as dead from the moment Die stores the Despawn coroutine, even before
        // the object is destroyed.
        return despawning == null;
    }

    public virtual void Update()
    {

        if (IsAlive())
        {

            float dist = Vector3.Distance(player.transform.position, transform.position);

            // Returns true when any collider in playerMask lies on the segment. It does not check
            // what that collider is.
            bool inSight = Physics.Linecast(transform.position, player.transform.position, playerMask);

            // Running attacks need currSpeed to equal runSpeed and static attacks need walkSpeed,
            // so at any other speed the enemy never attacks. Both attack arrays must have at least
            // one entry.
            if (inSight && currSpeed == runSpeed && dist < runningAttacks[0].range && !attacking)
            {
                print("run attack");
                StartCoroutine("Attack", runningAttacks[0]);
                
            }
            else if (inSight && currSpeed == walkSpeed && dist < staticAttacks[0].range && !attacking)
            {
                print("static attack");
                StartCoroutine("Attack", staticAttacks[0]);
            }
            // The destination keeps tracking the player even while an attack plays.
            agent.destination = player.transform.position;
        }
    }

    public Transform GetPlayer()
    {
        return player.transform;
    }

    void setSpeed(float speed)
    {
        agent.speed = speed;
        anim.SetFloat(speedHash, speed);
        currSpeed = speed;
    }

    public void TakeDamage(float amount)
    {
        currHP -= amount;
        print(currHP);
        if (currHP <= 0 && IsAlive()) {
            // Overkill lowers the gib threshold. Example: threshold 20 and 5 HP hit for 30 gives
            // currHP -25 and threshold -5, so gibs spawn. The IsAlive check limits this to the
            // first lethal hit.
            gibtreshold += currHP;
            Die(); 
        }

    }

    IEnumerator Despawn()
    {
        yield return new WaitForSeconds(despawnTime);

        Destroy(gameObject);
    }

    public void HitDetected()
    {
        // attackHit is reset at the start of each attack, so several collider contacts in one
        // swing deal damage only once.
        if (!attackHit)
        {

            player.GetComponent<PlayerInteraction>().TakeDamage(currAttack.attackDamage);

            currSpeed = walkSpeed;
            setSpeed(currSpeed);

            attackHit = true;

            // Restarting the coroutine makes the aggro pause count from the latest hit.
            if (aggroWait != null) { StopCoroutine(aggroWait); }
            aggroWait = StartCoroutine(nameof(ReturnToAggro));
        }
    }


    void Die()
    {
        if (deathSound  != null)
        {
            aSource.PlayOneShot(deathSound);
        }
        anim.SetTrigger("die");
        agent.isStopped = true;
        enemyCollider.enabled = false;

        if(gibtreshold <= 0)
        {
            print(gibtreshold);
            Instantiate(gibs, transform.position, transform.rotation);
            // Despawn time 0 removes the body right away, because the gibs replace it.
            despawnTime = 0;
        }


        despawning = StartCoroutine(nameof(Despawn));
    }
    
    /// <summary>
    /// attacking stays true through the whole clip plus attackDelay, which blocks new attacks until
    /// then.
    /// </summary>
    IEnumerator Attack(AttackSO attack)
    {

        attacking = true;
        attackHit = false;
        currAttack = attack;
        anim.SetTrigger(attack.attackTrigger);
        yield return new WaitForSeconds(attack.enableColliderTime);

        foreach(GameObject x in weaponColliders)
        {
            x.SetActive(true);
        }       

        yield return new WaitForSeconds(attack.activateLength);

        foreach (GameObject x in weaponColliders)
        {
            x.SetActive(false);
        }

        yield return new WaitForSeconds(attack.remainingLenght + attackDelay);

        attacking = false;



    }

    IEnumerator ReturnToAggro()
    {
        yield return new WaitForSeconds(aggroPause);

        setSpeed(runSpeed);
    }

}
