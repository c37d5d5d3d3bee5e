using UnityEngine;

public class PortalScript : MonoBehaviour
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
        screenMat = GetComponentInChildren<MeshRenderer>().material;
    }

    public bool IsOpen()
    {
        return open;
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
            if(rb.drag != rb.drag/2) { rb.drag /= 2;  }
           
        }
        Vector3 position = otherPortal.ConvertPosition(rb.gameObject.transform.position);
        Vector3 velocity = otherPortal.ConvertVelocity(rb.velocity);
        Quaternion rotation = otherPortal.ConvertRotation(rb.gameObject.transform.rotation);

        rb.gameObject.transform.position = position;
        
        rb.velocity = velocity;
        rb.gameObject.transform.rotation = rotation;
        if (!teleportIsPlayer)
        {


            col.enabled = true;
        }



    }

    public Vector3 ConvertPosition(Vector3 posInh)
    {

        localSpawn = transform.InverseTransformPoint(posInh);

        return otherPortal.transform.TransformPoint(localSpawn);

    }

    public Vector3 ConvertVector(Vector3 vecInh)
    {

        localSpawn = transform.InverseTransformVector(vecInh);

        return otherPortal.transform.TransformVector(localSpawn);

    }

    public Vector3 ConvertVelocity(Vector3 velInh)
    {
         
        localSpawn = transform.InverseTransformDirection(velInh);          
                  
        return otherPortal.transform.TransformDirection(localSpawn);

    }

    public Quaternion ConvertRotation(Quaternion rotInh)
    {

        quat = Quaternion.Inverse(transform.rotation) * rotInh;
       

        return otherPortal.transform.rotation * quat;
        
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
