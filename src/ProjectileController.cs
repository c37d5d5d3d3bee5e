/*
 * Base for rigidbody projectiles. Start launches the projectile with an impulse along its forward
 * and plays its shot sound. Until inGround is set, FixedUpdate adds up the distance flown and
 * sweeps the last step with short raycasts, sending any hit into OnTriggerEnter, and destroys the
 * projectile once maxDistance is covered. OnTriggerEnter sends the projectile through an open
 * portal on layer 27, at most once, using the partner portal's Teleport.
 */
using UnityEngine;

public partial class ProjectileController : MonoBehaviour
{

    Vector3 m_EndPosition;
    RaycastHit hit;

    protected bool inGround;

    [SerializeField] protected float damage;

    [SerializeField] private float maxDistance;

    bool isInstantiated;

    protected Rigidbody rb;

    private float currentDistance;

    protected AudioSource source;

    private bool portalShot;

    private PortalScript portalTemp;

    private Vector3 lastPos;

    
 

    private void FixedUpdate()
    {
        if (inGround == false)
        {

            float stepDistance = Vector3.Distance(lastPos, transform.position);
            currentDistance += stepDistance;

            bool wasHit;

            for (int i = 0; i < 10; i++)
            {

                // Ten rays start at 0% to 90% of the way along the last step, each a tenth of the
                // step long. Example: a 2-unit step casts 0.2-unit rays every 0.2 units. They
                // point along transform.forward, not along the velocity.
                wasHit = Physics.Raycast(Vector3.Lerp(lastPos, transform.position, 0.1f * i), transform.forward, out hit, stepDistance / 10);

                // Hits on the projectile's own hierarchy are skipped, and only the first other hit
                // is handled.
                if (wasHit && hit.transform.root != transform)
                {
                    OnTriggerEnter(hit.collider);
                    break;
                }
            
            }


            lastPos = transform.position;
        }

        // The distance limit is still checked once inGround is set, but the distance no longer
        // grows.
        if(currentDistance >= maxDistance)
        {
            Destroy(gameObject);
        }
      
    }
    protected virtual void Start()
    {
        rb = GetComponent<Rigidbody>();
        source = GetComponent<AudioSource>();
        // Seeding lastPos makes the first FixedUpdate step measure from the spawn point.
        lastPos = transform.position;
        rb.AddForce(transform.forward * speed, ForceMode.Impulse);
        source.PlayOneShot(shootSound);
    }
    protected virtual void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 27 && !portalShot && other.gameObject.GetComponentInParent<PortalScript>().IsOpen())
        {
            // portalShot allows only one teleport, so arriving at the partner portal cannot send
            // the projectile back.
            portalShot = true;
                
            print("hittin portal");

            PortalScript portal = other.gameObject.GetComponentInParent<PortalScript>();

            portal.otherPortal.Teleport(rb, GetComponent<Collider>(), false);
            


        }
        
        isInstantiated = true;
    }
}
