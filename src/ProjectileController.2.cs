using UnityEngine;

//to fly then stick and fall
public abstract class ProjectileController : MonoBehaviour
{
    protected Rigidbody rb;
    
    [SerializeField]
    protected float damage;
    [SerializeField]
    protected float speed;
    [SerializeField]
    protected AudioClip shootSound;
    protected AudioSource source;


    protected bool inGround = false;
 

    // Start is called before the first frame update
    protected virtual void Start()
    {
        //set values for teh bullet
        source = GetComponent<AudioSource>();
        rb = GetComponent<Rigidbody>();        
        rb.AddForce(transform.forward * speed, ForceMode.Impulse);
        source.PlayOneShot(shootSound);
    }

    void LateUpdate()
    {
       
    }

    void Update()
    {
        //dont turn after the projectil has hit a surface
        if(!inGround)
        {
            //make bullet flying aesthetic
            rb.transform.forward = rb.velocity;
        }

    }

    protected virtual void OnTriggerEnter(Collider other)
    {
    }   

}
