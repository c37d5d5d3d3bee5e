using UnityEngine;

//to fly then stick and fall
public abstract partial class ProjectileController : MonoBehaviour
{
    [SerializeField]
    protected float speed;
    [SerializeField]
    protected AudioClip shootSound;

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

}
