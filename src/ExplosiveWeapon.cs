/*
 * Launcher weapon built on BaseWeapon, where a spinning missileHat model shows a loaded round.
 * Shoot fires only while the hat is active: it hides the hat and spawns a projectile pushed along
 * the camera's forward. Secondary restores the hat's original local position and scale, which
 * Start recorded, and shows it again. While secondaryFire is set, Update eases the hat toward a
 * fixed local point and scale.
 */
using UnityEngine;

public abstract class ExplosiveWeapon : BaseWeapon
{
    [Header("Explosion Weapon Specific")]

    [SerializeField] private GameObject projectilePrefab;

    [SerializeField] private float projectileForce;

    [SerializeField] private ParticleSystem muzzleFlash;

    [SerializeField] private float sizeLerpTime;

    [SerializeField] private float Lerpfactor;

    [SerializeField] private float startSize;

    [SerializeField] private float rotationSpeed;

    [SerializeField] private GameObject Model;

    [SerializeField] private float removalDelay;

    [SerializeField] private GameObject missileHat;
    
    GameObject projectile;

    Vector3 originalScale;

    private Vector3 startingPos;

    bool secondaryFire;




    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        originalScale = missileHat.transform.localScale;

        startingPos = missileHat.transform.localPosition;
    }


    public override void Secondary()
    {
        missileHat.transform.localPosition = startingPos;
        missileHat.SetActive(true);
        secondaryFire = false;

        missileHat.transform.localScale = originalScale;


    }

    void Update()
    {
        // The spin is a fixed amount per frame and is not scaled by time.
        missileHat.transform.Rotate(new Vector3(0, 0, rotationSpeed));

        if (secondaryFire)
        {

            // A constant factor closes the same fraction of the remaining gap each frame. With
            // factor 0.1, 10% of the distance is covered per frame, approaching the target without
            // reaching it exactly.
            missileHat.transform.localPosition = Lerp3d(missileHat.transform.localPosition, new Vector3(0f,0f,0.05f), Lerpfactor);
            missileHat.transform.localScale = Lerp3d(missileHat.transform.localScale, new Vector3(50, 50, 50), Lerpfactor);
        }
    }

    Vector3 Lerp3d(Vector3 current, Vector3 target, float factor)
    {
        return new Vector3(Mathf.Lerp(current.x, target.x, factor), Mathf.Lerp(current.y, target.y, factor), Mathf.Lerp(current.z, target.z, factor));
        
    }

    public override void Shoot(Vector3 forward)
    {
        // ShootSetup has already spent ammo and played the sound before this check runs.
        if (missileHat.activeSelf)
        {
            missileHat.SetActive(false);
            ShootProjectile();
        }
    }

    


    public void ShootProjectile()
    {
        muzzleFlash.Emit(10);
        projectile = Instantiate(projectilePrefab, muzzleFlash.transform.position, muzzleFlash.transform.rotation);
        
        // VelocityChange ignores mass. Example: a projectileForce of 30 gives an initial speed of
        // 30 units per second along the camera's forward, on top of the impulse the projectile
        // applies in its own Start.
        projectile.GetComponent<Rigidbody>().AddForce(fpsCam.transform.forward * projectileForce, ForceMode.VelocityChange);
       

    }
}
