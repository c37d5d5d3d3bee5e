/*
 * Adds a held melee attack to a raycast weapon. While the secondary input is held, Update calls
 * Secondary every frame. It acts only when no shot is in progress, setting the Melee animator
 * trigger and starting ShootDelay with meleeDelay. Melee casts a ray along getForward() for
 * meleeRange and deals meleeDamage.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;


public class M2Controller : BaseRaycastWeapon
{
    private string meleeTrigger = "Melee";

    [Header("M2 Specific")]
    [SerializeField]
    float meleeDamage;
    [SerializeField]
    float meleeRange;
    [SerializeField]
    float meleeDelay;

    bool secondaryActive;

    public override void SetupInput()
    {
        controls.StandardPlayer.Shoot.started += _ => ShootSetup();
        controls.StandardPlayer.Secondary.started += _ => { if(canShoot) secondaryActive = true;};
        controls.StandardPlayer.Secondary.canceled += _ => secondaryActive = false;

    }

    public override void Secondary()
    {
        if(!shooting && canShoot)
        {
            shooting = true;
            _animator.SetTrigger(meleeTrigger);
            StartCoroutine("ShootDelay", meleeDelay);
        }

    }

    public void Update()
    {
        if(secondaryActive)
            Secondary();
    }

    public void Melee()
    {
        ShootRay(getForward(), meleeRange, meleeDamage);
    }
}
