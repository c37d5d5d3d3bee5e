/*
 * Concrete hitscan weapon that uses BaseRaycastWeapon unchanged.
 */
using UnityEngine;

public class Pistol : BaseRaycastWeapon
{


    
}
