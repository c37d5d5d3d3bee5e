using UnityEngine;

//make teh enemy arrow look at the player
public class PlayerTracker : MonoBehaviour
{
    Transform target;

    [SerializeField]
    Vector3 offset;
    [SerializeField]
    private float turnSpeed;

    Transform arrowSpawn;


    void Start()
    {
        //find player w/ bodycollider tag
        Transform player = transform.root.GetComponent<BaseEnemy>().GetPlayer();
        // The player must have a child at this exact path; otherwise target is null and LateUpdate
        // throws.
        target = player.transform.Find("ColliderPivot/BodyCollider/Target");
        //get reference to spawn location
        arrowSpawn = transform.Find("ArrowSpawn");
    }

    /// <summary>
    /// LateUpdate runs after movement, so the arrow follows the player's final position for the
    /// frame.
    /// </summary>
    void LateUpdate()
    {

        //find the big arrow
        LookAtBackwards(target.position);

        //point the spawn arrow in the direction we need it to go
        arrowSpawn.LookAt(target);
    }

    //unused function that was made when i was confused about the length of time it would take to find
    //the direction i wanted very early on - doesnt use offset may not work
    void LookAtLerp(Vector3 targetPos)
    {
        Vector3 lookPos = targetPos - transform.position;
        Quaternion rotation = Quaternion.FromToRotation(transform.forward * -1, lookPos);
        transform.rotation = Quaternion.Lerp(transform.rotation, rotation, turnSpeed * Time.time); 
    }  

    /// <summary>
    /// LookAt resets the rotation each frame, so the fixed Rotate offset below never accumulates.
    /// </summary>
    void LookAtBackwards(Vector3 targetPos)
    {
        //find the direction we need to rotate to face the player
        Vector3 lookdir = transform.position - targetPos;
        //look in the opposite direction cus it's really in the wrong place
        transform.LookAt(transform.position + lookdir);

        //add an offset so that it's up in the sky pointing towards the player, this is as opposed to
        //just pointing at the back of their head
        transform.Rotate(new Vector3(-20, 55, -10));
    }  

}
