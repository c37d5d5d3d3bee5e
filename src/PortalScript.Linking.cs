using UnityEngine;

//setup portals - looking at rt - global positions
public partial class PortalScript : MonoBehaviour
{
    public Camera portalCamera;
    public Renderer renderPlane;

    [SerializeField]
    GameObject closedSurface;
    [SerializeField]
    Shader screenCutoutShader;

    int lastScreenWidth;
    int lastScreenHeight;

    bool cameraLinked;
    Material renderTextureMaterial;

    void Update() 
    {
        if (!otherPortal)
            return;

        if (!cameraLinked || Screen.width != lastScreenWidth || Screen.height != lastScreenHeight)
            SetupCameraRenderTexture();
    }

    //set render plane to other portal's perspective
    //so it's like looking through and seeing what is there
    void LateUpdate()
    {
        if (!otherPortal)
            return;

        portalCamera.fieldOfView = Camera.main.fieldOfView;
        portalCamera.aspect = Camera.main.aspect;

        portalCamera.transform.position = ConvertPosition(Camera.main.transform.position);
        portalCamera.transform.rotation = ConvertRotation(Camera.main.transform.rotation);
    }

    //collider determines if you can pass through to teleport
    void OnTriggerStay(Collider other)
    {
        //dont try to link null - wont tp either
        if (!otherPortal)
            return;

        // handle teleportation here
        GameObject otherGO = other.gameObject;
        Vector3 posRelativeToPlane = otherGO.transform.position - GetPos();

        //if the dot product of the normal to the portal and the player's vector are different than 0
        //make the tp
        if (Vector3.Dot(GetNormal(), posRelativeToPlane) < 0)
            TeleportObjectToOtherPortal(otherGO);
    }

    public void TeleportObjectToOtherPortal(GameObject obj)
    {
        Debug.Log("Teleporting " + obj.name + " through portal: " + gameObject.name);

        Rigidbody rb = obj.GetComponent<Rigidbody>();
        if (!rb)
            rb = obj.GetComponentInParent<Rigidbody>();

        //swap physics objs to their relative locations
        if (rb)
        {
            rb.transform.position = otherPortal.ConvertPosition(rb.transform.position);
            rb.transform.rotation = otherPortal.ConvertRotation(rb.transform.rotation);
            rb.velocity = otherPortal.ConvertVector(rb.velocity);
        }
        else
        {
            obj.transform.position = otherPortal.ConvertPosition(obj.transform.position);
            obj.transform.rotation = otherPortal.ConvertRotation(obj.transform.rotation);
        }


    }

    void SetupCameraRenderTexture()
    {
        lastScreenWidth = Screen.width;
        lastScreenHeight = Screen.height;

        if (portalCamera.targetTexture)
            portalCamera.targetTexture.Release();

        portalCamera.targetTexture = new RenderTexture(lastScreenWidth, lastScreenHeight, 24);

        otherPortal.renderTextureMaterial.mainTexture = portalCamera.targetTexture;

        if (!cameraLinked)
            SetLinked();
    }



    #region helper funcs

    //position getters

    public Vector3 GetPos()
    {
        return renderPlane.transform.position;
    }

    public Quaternion GetRot()
    {
        return renderPlane.transform.rotation;
    }

    public Vector3 GetNormal()
    {
        return renderPlane.transform.forward;
    }

    public Vector3 GetUpDir()
    {
        return renderPlane.transform.up;
    }
    #endregion

    #region converters

    public Vector3 ConvertVector(Vector3 vector)
    {
        return Quaternion.AngleAxis(180, GetUpDir()) * GetRot() * Quaternion.Inverse(otherPortal.GetRot()) * vector;
    }

    public Vector3 ConvertPosition(Vector3 position)
    {
        //use helper func for transform
        return GetPos() + ConvertVector(position - otherPortal.GetPos());
    }

    public Quaternion ConvertRotation(Quaternion rotation)
    {
        return Quaternion.AngleAxis(180, GetUpDir()) * (GetRot() * Quaternion.Inverse(otherPortal.GetRot())) * rotation;
    }

    #endregion
    
    //unlink and link funcs
    public void UnlinkFromMe()
    {
        SetUnlinked();
    }

    public bool LinkToMe(PortalScript portal)
    {
        //if already linked
        if (otherPortal)
            return false;


        otherPortal = portal;
        return true;
    }

    public void Unlink()
    {
        //if not linked
        if (!otherPortal)
            return;

        otherPortal.UnlinkFromMe();
        SetUnlinked();
    }

    //link portal here
    public void Link(PortalScript portal)
    {
        //if the other portal can link up
        if (portal.LinkToMe(this))
        {
            otherPortal = portal;
        }
    }

    void SetUnlinked()
    {
        otherPortal = null;
        cameraLinked = false;
        closedSurface.SetActive(true);
        renderPlane.gameObject.SetActive(false);
    }

    void SetLinked()
    {
        cameraLinked = true;
        closedSurface.SetActive(false);
        renderPlane.gameObject.SetActive(true);
    }
}
