/*
 * Portal endpoint linked to otherPortal. It counts as open only when its flag is set and a partner
 * exists, and SetOpen also writes the state to the screen material's _isOpen. Teleport maps a
 * rigidbody's position, velocity and rotation through ConvertPosition, ConvertVector and
 * ConvertRotation, and turns a non-player's collider off during the move. ConvertVelocity
 * re-expresses a world direction from this portal's frame in the partner's. The remaining methods
 * pass respawn flags and timer changes on to the PortalController.
 */
using UnityEngine;

public partial class PortalScript : MonoBehaviour
{

    [SerializeField]
    public PortalScript otherPortal;

    bool open = false;

    Material screenMat;

    Vector3 localSpawn;
    Quaternion quat;

    [SerializeField]
    float respawnTime;

    [SerializeField]
    PortalController controller;

    private void Start()
    {
        // Renderer.material returns a per-renderer instance, so SetOpen changes only this portal's
        // screen.
        screenMat = GetComponentInChildren<MeshRenderer>().material;
        renderTextureMaterial = new Material(screenCutoutShader);
        renderPlane.material = renderTextureMaterial;
    }

    public bool IsOpen()
    {
        return open && otherPortal != null;
    }

    public void SetOpen(bool x)
    {
        open = x;
        screenMat.SetInt("_isOpen", open ? 1 : 0);
    }



    public void Teleport(Rigidbody rb, Collider col, bool teleportIsPlayer)
    {
        
        if (!teleportIsPlayer)
        {
            col.enabled = false;
        }
        else
        {
            // For the player the rigidbody's drag is halved on each teleport; zero drag is left as
            // it is.
            if(rb.drag != rb.drag/2) { rb.drag /= 2;  }
           
        }
        // All three values are computed from the pre-teleport state before any of them is applied.
        Vector3 position = ConvertPosition(rb.gameObject.transform.position);
        Vector3 velocity = ConvertVector(rb.velocity);
        Quaternion rotation = ConvertRotation(rb.gameObject.transform.rotation);

        rb.gameObject.transform.position = position;
        
        rb.velocity = velocity;
        rb.gameObject.transform.rotation = rotation;
        if (!teleportIsPlayer)
        {


            col.enabled = true;
        }



    }

    public Vector3 ConvertVelocity(Vector3 velInh)
    {
         
        // Example: a direction along this portal's local forward comes out along the partner's
        // local forward.
        localSpawn = transform.InverseTransformDirection(velInh);          
                  
        return otherPortal.transform.TransformDirection(localSpawn);

    }

    public void SetRespawn(bool value)
    {
        controller.hasPickup = value;
        controller.spawnStarted = value;
 }

    public void DisableTimer()
    {
        controller.timer = 0;
    }

    public void AdjustTimer(bool value)
    {
        // true adds respawnTime to the controller's timer and false subtracts it.
        if (value)
        {
            controller.timer += respawnTime;
        }
        else
        {
            controller.timer -= respawnTime;
        }
    }

}
