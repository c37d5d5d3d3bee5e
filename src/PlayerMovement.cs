using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.AI;

//walk, run, jump, & crouch player character
public class PlayerMovement : MonoBehaviour
{
    //collider's parent transform for crouching transitions
    [SerializeField]
    Transform colliderTransform;
    //camera's parent tranform for crouching transitions
    [SerializeField]
    public Transform cameras;

    [SerializeField]
    private float movementSpeed = 1;
    [SerializeField]
    private float crouchMovementSpeed = 0.5f;
    [SerializeField]
    private float jumpForce = 1;
    [SerializeField]
    private float crouchSharpness = 5;

    Vector2 moveInput; //directional input 
    Vector3 fallVelocity; //used to cap negative velocity when falling
    Rigidbody _rigidbody; //player RB

    InputMaster controls;

    //main player model
    Transform playerBody;

    bool groundedPlayer = true;  //need so player doesnt accumualte downward velocity while on the ground

    bool crouched; //status for crouching
    bool groundedPlayerPrev; //grounded state of the previous frame, for landing detection
    //used for transitions despite rigidbody getting most info
    //best solution i could come up with
    float currHeight;
    float currMovementSpeed;
    float currCameraPos;

    //default height and cameraposition for crouch resetting
    float defCameraPos;

    float charHeight = 1;
   

    bool standASAP = false;

    //crouching/standing detection varaibles
    public float sphereRadius = 0;
    Vector3 headSphereOrigin;
    Vector3 groundSphereOrigin;
    public LayerMask terrain;
    public float groundDistance = 0.01f;
    float distToGround;

    //slope sliding
    public float maxVelocityChange = 50f; //cant go faster than this will hit wall
    [SerializeField]
    private float slopeForce; //sticks to slope better
    [SerializeField]
    private float slopeForceRayLenght; //raycast to ground to detect slope
    Vector3 externalForce; //force from outside source (launchpad) decelerates over time
    Vector3 currGravity; //returns gravity to normal after player lands
    Vector3 groundNormal; //ditto above
    Vector3 targetVelocity;
    [SerializeField]
    private float fallMultiplier = 2.5f;

    //prevent stacking jumps
    bool jump;
    //jump sound
    [SerializeField]
    private AudioClip jumpSound;
    private AudioSource source;


    //see if the player is on a slope and needs to be stuck down + direction modified - ex right angle ramp
    //called semi-frequently
    void OnSlope()
    {   
        // Runs before Update's ground check, so this uses the previous frame's grounded state.
        if(!groundedPlayer) return;
        // On a slope, gravity is redirected against the surface normal at full strength, pressing
        // the player into the ramp; groundNormal then makes FixedUpdate move along the slope.
        RaycastHit hit;
        //cast a ray downwards
        //if active
        if(Physics.Raycast(groundSphereOrigin, Vector3.down, out hit, slopeForceRayLenght))
        {
            //if the surface normal isnt flat - you're on a slope
            if(hit.normal != Vector3.up)
            {
                print("onslope");
                //set new gravity stuck down by slopeforce(apply downward grav)
                currGravity = -hit.normal * Physics.gravity.magnitude;
                //set normal for that slope
                groundNormal = hit.normal;
                //negate downward force so it doesnt accumulate
                if(_rigidbody.velocity.y < 0)
                    _rigidbody.velocity = new Vector3(_rigidbody.velocity.x, 0, _rigidbody.velocity.z);
                
            }
        }
    }

    //for launchpad to see if player is in the air - if so applies
    public bool returnGrounded()
    {
        return groundedPlayer;
    }

    //explosive forces on the player
    public void AddExternal(Vector3 external, bool stop)
    {
        //record force
       externalForce = external;
       //returns to normal after landing
       if(stop)
            _rigidbody.velocity = new Vector3(0,0,0);
       //apply the force
       _rigidbody.AddForce(externalForce, ForceMode.Impulse);
    }

    /// <summary>
    /// Gravity is off on the Rigidbody and applied by hand in FixedUpdate from currGravity, which
    /// OnSlope can point into a ramp.
    /// </summary>
    void Awake()
    {
        controls = new InputMaster();
        _rigidbody = GetComponent<Rigidbody>();
        source = transform.GetComponent<AudioSource>();
        //set gravity off so that it can be adjusted and increased for jumps
        _rigidbody.useGravity = false;

        //listen for jump press
        controls.StandardPlayer.Jump.performed += _ => Jump();
        controls.StandardPlayer.Crouch.performed += _ => Crouch();
        controls.StandardPlayer.Crouch.canceled += _ => Stand();

        //initialize values for later use
        currHeight = charHeight;
        currMovementSpeed = movementSpeed;
        defCameraPos = cameras.localPosition.y;
        currCameraPos = defCameraPos;
        standASAP = false;

        //get parent collider to get distance to bottom for crouching reference purposes - dont want to float or collide
        Collider check = colliderTransform.GetComponentInChildren<Collider>();
        distToGround = check.bounds.extents.y;
        groundedPlayer = true;
        groundedPlayerPrev = true;
        
    }

    void Jump()
    {
        jump = true;
    }

    /// <summary>
    /// Only the targets change here; Update eases toward them and picks crouch speed only while
    /// grounded. With charHeight 1, the collider scale heads to 0.5.
    /// </summary>
    void Crouch()
    {
        //update for crouch - halve height/camera pos, set can't instantly stand
        currHeight = charHeight / 2;
        currCameraPos = defCameraPos / 2;
        standASAP = false;
        crouched = true;
        
    }

    void Stand()
    {
        // With something above the head, standing is deferred and retried each Update until the
        // head sphere is clear.
        if(Physics.CheckSphere(headSphereOrigin, sphereRadius, terrain))
        {
            standASAP = true;
            return;
        }

        //resets crouch changes
        currMovementSpeed = movementSpeed;
        currHeight = charHeight;
        currCameraPos = defCameraPos;
        standASAP = false;
        crouched = false;
        
    }

    void Update()
    {
        //set crouch movement speed to appproprite value
        if(crouched && groundedPlayer)
            currMovementSpeed = crouchMovementSpeed;
        else
            currMovementSpeed = movementSpeed;
        
        //update for slope detection - sets special gravity/normal
        groundNormal = Vector3.zero;
        // Reset each frame; a zero normal leaves ProjectOnPlane's input unchanged, so flat ground
        // needs no special case.
        currGravity = Physics.gravity; 
        OnSlope();

        //check for player on ground
        //turn off external force once it's on the ground - restore control
        groundedPlayer = Physics.CheckSphere(groundSphereOrigin, sphereRadius, terrain); 
        // On the landing frame the launch force is dropped, returning full control.
        if(!groundedPlayerPrev && groundedPlayer)
            externalForce = Vector3.zero;

        


        groundedPlayerPrev = groundedPlayer;


        //read input
        moveInput = controls.StandardPlayer.Movement.ReadValue<Vector2>();
        //calculate target velocity
        targetVelocity = new Vector3(moveInput.x, 0, moveInput.y);
        // Input is turned into world space along the player's facing, then scaled: full forward at
        // speed 5 gives 5 units/s forward.
        targetVelocity = transform.TransformDirection(targetVelocity);
        targetVelocity *= currMovementSpeed;
        

        //stand as soon as we can so the player doesnt have to keep pushing crouch button
        if(standASAP && !Physics.CheckSphere(headSphereOrigin, sphereRadius, terrain))
        {
            standASAP = false;
            Stand();
        }
        
        //do crouching/standing here - effect transform/camera
        //boughts crouching - lerps to height - smooth out gameplay
        //syncs player sizes to prevent weirdness

        Vector3 currentScale = colliderTransform.localScale;
        // Each frame closes crouchSharpness × deltaTime of the gap: 5 × 0.016 ≈ 8% at 60 fps. Lerp
        // clamps t, so a very long frame snaps straight to the target.
        currentScale.y = Mathf.Lerp(currentScale.y, currHeight, crouchSharpness * Time.deltaTime);

        //calculate camera position
        Vector3 cameraPos = cameras.localPosition;
        
        cameraPos.y = Mathf.Lerp(cameraPos.y, currCameraPos, crouchSharpness * Time.deltaTime);


        //sync all transforms
        colliderTransform.localScale = currentScale; 

        
        // The sphere origins below are set after this frame's checks, so ground and head checks
        // use last frame's position.
        cameras.localPosition = cameraPos;

        //off gizmo positions
        //keep upper sphere under default camera pos so player cant see when checking for crouching
        headSphereOrigin = new Vector3(transform.position.x,
                                        transform.position.y + (defCameraPos * .9f), 
                                        transform.position.z);
        //center of player up a bit so middle goes through ground when jumping and runs into slopes
        groundSphereOrigin = new Vector3(transform.position.x, transform.position.y - .5f, transform.position.z);

    }

    void FixedUpdate()
    {
        //--------------
        //fall handling
        //--------------

        //this fall multiplier thing gives the game a better feel so the player can make jumps consistently
        if(_rigidbody.velocity.y < 0)
        {
            // Adds (fallMultiplier − 1) × g while falling, so with 2.5 the fall accelerates at 2.5
            // times gravity while rising stays at 1×.
            _rigidbody.velocity += Vector3.up * Physics.gravity.y * (fallMultiplier - 1) * Time.deltaTime;
        }
        
        //if you got teh jump event and on the ground - apply force
        if(jump)
        {
            // The flag is cleared even in the air, so a mid-air press is never buffered.
            if(groundedPlayer){
                source.PlayOneShot(jumpSound);
                _rigidbody.AddForce(jumpForce * 3 * transform.up, ForceMode.Impulse);
            }
            
            jump = false; //so we cant jump too fast
        }  

        //---------
        //movement
        //---------  
        //calculate velocity change so we can properly accelerate instead of being swung around
        Vector3 currVelocity = _rigidbody.velocity;
        // Only horizontal velocity is steered; y is zeroed so movement never cancels jumps or
        // gravity.
        Vector3 velocityChange = targetVelocity - currVelocity;
        //cap x/z velocities at certain value, then add external force which will decrease over time
        //external force is typically away from where you are falling but combines to smooth out the ride
        velocityChange.x = Mathf.Clamp(velocityChange.x, -maxVelocityChange, maxVelocityChange) + externalForce.x;
        velocityChange.z = Mathf.Clamp(velocityChange.z, -maxVelocityChange, maxVelocityChange) + externalForce.z;
        velocityChange.y = 0; 

        // Projection onto the slope plane makes input follow the ramp, which can give the change a
        // vertical part.
        _rigidbody.AddForce(Vector3.ProjectOnPlane(velocityChange, groundNormal), ForceMode.VelocityChange);
        // ForceMode.Force divides by mass, so the acceleration is currGravity / mass; a mass of 1
        // gives exactly Physics.gravity.
        _rigidbody.AddForce(currGravity,  ForceMode.Force);

    }

    public void OnEnable()
    {
        controls.Enable();
    }
    public void OnDisable()
    {
        controls.Disable();
    }

    void OnDrawGizmosSelected() 
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(groundSphereOrigin, sphereRadius);
        Vector3 raycast = groundSphereOrigin;
        raycast.y -= slopeForceRayLenght;
        Gizmos.DrawLine(groundSphereOrigin, raycast);
    }
}
