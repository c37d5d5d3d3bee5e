/*
 * Hitscan weapon. Shoot flashes the muzzle, casts one ray from the camera and ejects a casing.
 * ShootRay pushes an airborne player back against the shot direction. While the ray lands on layer
 * 27, it looks up the PortalScript and, if that portal is open, recasts from the linked portal
 * with the range left over. On the final hit it damages a BaseEnemy (double for a "head" tag) or
 * places a wall impact and a bullet hole.
 */
using UnityEngine;

public abstract class BaseRaycastWeapon : BaseWeapon
{
    [Header("Raycast Weapon Specific")]

    [SerializeField] protected float damage  = 10f;
    [SerializeField] protected float range = 100f;

    [SerializeField] public GameObject wallImpact;


    [SerializeField] public GameObject bulletHole;

    [SerializeField] private ParticleSystem muzzleFlash;

    [SerializeField] public DecalManager decalManager;

    [SerializeField] public ejection chamber;

    [SerializeField] private float recoilForce;

    [SerializeField] private float pitchLimit;

    public override void Shoot(Vector3 forward)
    {
        
        muzzleFlash.Emit(10);
        ShootRay(forward, range, damage);
        chamber.Eject();
    }

    public virtual void ShootRay(Vector3 direction, float range, float damage)
    {

        // Recoil applies only in the air and when the shot's y component is at most pitchLimit, so
        // steep upward shots give no push.
        if (!player.returnGrounded() && direction.y <= pitchLimit)
        {
            player.AddExternal(direction * -recoilForce,false);
        }

        if (Physics.Raycast(fpsCam.transform.position, direction, out RaycastHit hit, range, shootable | 134217728))
        {
            bool impactDone = true;
            float distanceTraveled = 0;
            Vector3 lastDir = direction;

            int portalUses = 0;

            // Each hop subtracts the distance covered so far. Example: range 100 with a portal at
            // 30 leaves 70 for the next cast. portalUses stops the loop after 20 hops.
            while (hit.transform.gameObject.layer == 27)
            {
                PortalScript portal = hit.transform.gameObject.GetComponentInParent<PortalScript>();
                if (portal.IsOpen() && portalUses < 20)
                {
                    portalUses++;
                    distanceTraveled += hit.distance;
                    lastDir = portal.otherPortal.ConvertVector(lastDir);
                    // The converted start point and direction overwrite hit, so the loop tests the
                    // new target's layer.
                    if (!Physics.Raycast(portal.otherPortal.ConvertPosition(hit.point), lastDir, out hit, range - distanceTraveled, shootable | 134217728))
                    {
                        // A miss after a portal, or a closed portal, leaves no impact at all.
                        impactDone = false; break;
                    }
                }
                else { impactDone = false; break; }
            }
           
            if (impactDone)
            {

                GameObject impact = null;

                // Layer 13 hits are treated as enemies, with BaseEnemy read from the hit's root
                // object.
                if(hit.transform.gameObject.layer == 13)
                {
                    
                    BaseEnemy enemy = hit.transform.root.gameObject.GetComponent<BaseEnemy>();
                    
                    if(hit.transform.tag == "head")
                    {
                        enemy.TakeDamage(damage * 2);
                    }
                    else
                    {
                        enemy.TakeDamage(damage);
                    }
                    impact = Instantiate(enemy.impactPrefab, hit.point, Quaternion.LookRotation(hit.normal));

                    // Parenting the effect to the enemy makes it follow the body until it is
                    // destroyed.
                    impact.transform.parent = enemy.gameObject.transform;
                }
                else if(hit.transform.tag != "noHoles") { 
                    // Objects tagged "noHoles" get no effect. Bullet holes go through the
                    // DecalManager, which caps how many stay in the scene.
                    impact = Instantiate(wallImpact, hit.point, Quaternion.LookRotation(hit.normal));

                    decalManager.AddDecal(Instantiate(bulletHole, hit.point, Quaternion.LookRotation(hit.normal)));
                }
                
                // impact stays null for "noHoles" hits, so there is nothing to destroy.
                if (impact)
                { 
                    Destroy(impact, 2f);
                }

            }

        }
    }


}
