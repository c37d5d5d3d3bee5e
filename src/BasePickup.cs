/*
 * Spins the child named "VFX" every frame. When a layer 8 collider enters, it offers its type, id
 * and sound to PlayerInteraction.Pickup on that collider's root, and destroys itself only if
 * Pickup returns true.
 */
using UnityEngine;

public class BasePickup : MonoBehaviour
{

    [SerializeField]
    int pickupID;
    [SerializeField]
    AudioClip pickupSound;
    [SerializeField]
    PickupType type;
    Transform VFX;

    private void Start()
    {
        VFX = transform.Find("VFX");
    }

    private void Update()
    {
        // Turns 0.5 degrees per frame, scaled by timeScale, so the spin stops while the game is
        // paused.
        VFX.Rotate(new Vector3(0, 0.5f * Time.timeScale, 0));
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == 8)
        {
            if (other.transform.root.GetComponent<PlayerInteraction>().Pickup(type, pickupID, pickupSound))
            {
                Destroy(gameObject);
            }
        }
    }
}
