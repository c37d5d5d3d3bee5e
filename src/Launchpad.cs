using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.AI;

//script used to launch player through the air on collision
public class Launchpad : MonoBehaviour
{
    [SerializeField] float force = 5;

    private AudioSource jumpPad;

    [SerializeField] AudioClip jumpSound;

    // Start is called before the first frame update
    void Start()
    {
        jumpPad = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Pushes along the pad's own up axis, so tilting the pad aims the launch; passing true zeroes
    /// the player's velocity first, giving the same launch whatever the approach speed.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {        
        //if hits player
        if(other.gameObject.layer == 8)
        {
            other.gameObject.transform.root.GetComponentInChildren<Rigidbody>();
            jumpPad.PlayOneShot(jumpSound, 1);
            //calculate direction to push player
            Vector3 externalForce = transform.up * this.force;
            //push player
            other.gameObject.transform.root.GetComponentInChildren<PlayerMovement>().AddExternal(externalForce, true);
        }
    }
}
