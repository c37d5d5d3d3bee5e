/*
 * Concrete launcher that uses ExplosiveWeapon unchanged, so it can be added as a component.
 */
using UnityEngine;

public class LauncherBehaviour : ExplosiveWeapon
{

}
