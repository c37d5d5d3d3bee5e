/*
 * Shared weapon base. Awake builds an InputMaster, loads the starting ammo, and wires the shoot,
 * secondary and movement actions. OnEnable turns input on, reports the ammo count and starts the
 * equip wait; OnDisable turns input off and blocks firing. ShootSetup checks the cooldown,
 * canShoot and ammo, then plays the trigger and sound, spends ammo, calls the subclass Shoot with
 * getForward, and starts ShootDelay. GetAmmo and LoseAmmo change currentAmmo and raise their int
 * events with the new count.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Events;



public abstract class BaseWeapon : MonoBehaviour
{
    
    protected Animator _animator;

    public InputMaster controls { get; private set; }

    [Header("Base Weapon Specific")]

    [SerializeField] public Camera fpsCam;

    [SerializeField] protected PlayerMovement player;

    [SerializeField] public LayerMask shootable;

    protected AudioSource weaponSound;

    [HideInInspector] public string shootTrigger = "Shoot";

    [SerializeField] private AudioClip shootSound;

    [SerializeField] private AudioClip noAmmo;

    [SerializeField] private float delayLength;

    [HideInInspector] public bool shooting;

    /// <summary>
    /// canShoot stays false after each enable until EquipWait has waited equipTime.
    /// </summary>
    [HideInInspector] public bool canShoot;

    //***************ammo things here
    [SerializeField] private bool infiniteAmmo;

    [SerializeField] private int startingAmmo;

    [SerializeField] private int maxAmmo;

    public int currentAmmo;

    [SerializeField]
    private UnityEventInt AmmoLose;



    [SerializeField]
    private UnityEventInt AmmoGain;


    [SerializeField]
    private int ammoPickupAmount;

    [SerializeField]
    private float equipTime;
    
       

    public virtual void Start()
    {
        
        _animator = GetComponent<Animator>();
        weaponSound = GetComponent<AudioSource>();
    }

    public int ammoUse = 1;

    public virtual Vector3 getForward()
    {
        return fpsCam.transform.forward;
    }


    public virtual void SetupInput()
    {

        // Override SetupInput to bind other handlers. Awake calls it only after controls has been
        // created.
        controls.StandardPlayer.Shoot.started += _ => ShootSetup();
        controls.StandardPlayer.Secondary.started += _ => Secondary();

    }

    void Awake()
    {
        controls = new InputMaster();
        currentAmmo = startingAmmo;
        SetupInput();

        controls.StandardPlayer.Movement.performed += _ => Move();
        controls.StandardPlayer.Movement.canceled += _ => StopMoving();

        // Setting weaponSound in Awake as well lets a shot play sound even before Start runs.
        weaponSound = GetComponent<AudioSource>();
    }

    
    

    public IEnumerator ShootDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        shooting = false;
    }



    public virtual void Secondary()
    {

    }

    public virtual void ShootSetup()
    {
        
        if (!shooting && canShoot)
        {
            // Example: 1 ammo with ammoUse 1 leaves 0, so the shot fires; 0 ammo plays the empty
            // sound. Infinite ammo still needs currentAmmo of at least ammoUse.
            if (currentAmmo-ammoUse >= 0)
            {

                _animator.SetTrigger(shootTrigger);
                if (!infiniteAmmo) { LoseAmmo(); }
                weaponSound.PlayOneShot(shootSound,1f);
                // shooting is set before Shoot runs and cleared by ShootDelay after delayLength.
                shooting = true;
                Shoot(getForward());
                StartCoroutine(nameof(ShootDelay), delayLength);
            }
            else
            {
                NoAmmoSound();
            }
        }
    }

    public virtual void Shoot(Vector3 forward)
    {
        
    }


    public virtual void NoAmmoSound()
    {
        weaponSound.PlayOneShot(noAmmo);
    }

    public void GetAmmo(float multiplier)
    {
        // The lower clamp bound is the current count, so a pickup never removes ammo. Example: 45
        // + (int)(20*1.5) = 75, which is clamped to a maxAmmo of 60.
        currentAmmo = Mathf.Clamp(currentAmmo + (int)(ammoPickupAmount * multiplier), currentAmmo, maxAmmo);
        // An inactive weapon updates its count silently; OnEnable reports it when the weapon is
        // equipped.
        if (gameObject.activeSelf)
        {
            AmmoGain.Invoke(currentAmmo);
        }
    }

    public void LoseAmmo()
    {
        currentAmmo -= ammoUse;
        AmmoLose.Invoke(currentAmmo);
    }

    void Move()
    {
        _animator.SetBool("Running", true);
    }

    void StopMoving()
    {
        _animator.SetBool("Running", false);
    }

    IEnumerator EquipWait()
    {
        yield return new WaitForSeconds(equipTime);
        canShoot = true;
    }

    public virtual void OnEnable()
    {        
        // The equip delay restarts every time the weapon is enabled.
        StartCoroutine(nameof(EquipWait));

        AmmoGain.Invoke(currentAmmo);

        controls.Enable();
    }

    public void OnDisable()
    {
        controls.Disable();

        shooting = false;
        canShoot = false;
    }

}
