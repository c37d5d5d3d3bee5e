/*
 * Arrow projectile that registers itself with the DecalManager on start, so the oldest arrows are
 * destroyed once the decal cap is reached. On a solid hit, a layer 8 collider's root takes damage
 * and the arrow is destroyed. Any other hit except layer 27 freezes the arrow where it struck.
 */
using UnityEngine;

public class ArrowController : ProjectileController
{
    [SerializeField]
    private AudioClip wallHitSound;
    [SerializeField]
    private AudioClip playerHitSound;
    private DecalManager decalManager;

    protected override void Start()
    {
        base.Start();
        // Requires a scene object named "GameController" that carries a DecalManager.
        decalManager = GameObject.Find("GameController").GetComponent<DecalManager>();
        decalManager.AddDecal(gameObject);
    }
    protected override void OnTriggerEnter(Collider other)
    {
        // Trigger volumes are ignored, so only solid colliders stop or damage the arrow.
        if (other.isTrigger) { return; }
        // The base handler runs first and may teleport the arrow through a portal before the layer
        // checks.
        base.OnTriggerEnter(other);
        if (other.gameObject.layer == 8)
        {
            //player hit
            source.PlayOneShot(playerHitSound);
            GameObject player = other.transform.root.gameObject;
            player.GetComponent<PlayerInteraction>().TakeDamage(damage);
            Destroy(gameObject);
        }
        else if(other.gameObject.layer != 27)
        {
            //wall hit
            //play sound
            source.PlayOneShot(wallHitSound);
            //stop movement
            rb.velocity = Vector3.zero;
            // Turning off detection, gravity and the collider leaves the arrow stuck in place.
            // inGround then stops the base FixedUpdate sweep and the distance count.
            rb.detectCollisions = false;
            rb.useGravity = false;
            GetComponent<Collider>().enabled = false;
            inGround = true;
        }
       
    }

}
