using UnityEngine;
using UnityEngine.InputSystem;

//handling mouse method of looking around
public class PlayerLook : MonoBehaviour
{
    InputMaster controls;

    [SerializeField]
    float mouseSensitivity;

    [SerializeField]
    Transform playerCamera;

    Vector2 look; //the value directionally for mouse in this case
    float xRotation;    //for pitch with clamping

    void Awake()
    {
        //initialize controls, make mouse interactive
        controls = new InputMaster();

        // The cursor starts locked; HUDController frees it on pause, death and win.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    /// <summary>
    /// Yaw turns the root so the whole player turns; pitch moves only the camera, keeping the body
    /// upright.
    /// </summary>
    void Update()
    {
        //do mouse look stuff here
        //------------*------------*------------*------------*------------*-----------

        //read vector from control system
        look = controls.StandardPlayer.Look.ReadValue<Vector2>();
         //x value is side to side movemnt which relates to body rotation around y for turning
        float x = look.x * mouseSensitivity * Time.deltaTime;
        //y is up/down movement relating to pitch (currently only working with camera)
        float y = look.y * mouseSensitivity * Time.deltaTime;

         //subtract y to rotation while clamping so can't y snap
        xRotation -= y;
        // Pitch is held within ±90 degrees so the view can't flip past straight up or down.
        xRotation = Mathf.Clamp(xRotation, -90f, 90f);

        //apply y to camera
        playerCamera.localRotation = Quaternion.Euler(xRotation, 0, 0);

        //turn player to acount for x input
        transform.root.Rotate(Vector3.up * x);

                
        //----------*----------*-------------*----------*-------------*-----------
    }

    //enable and disable controls on pause
    //hooked to hud controller's invoked events
    public void OnEnable()
    {
        // Public so pause, resume and death can switch look input off without disabling the
        // component.
        controls.Enable();
    }
    public void OnDisable()
    {
        controls.Disable();
    }

    //used for settings change
    public void ChangeSensitivity(float amount)
    {
        mouseSensitivity = amount;
    }
    

}
