/*
 * Spawns a copy of the shell prefab at this transform, pushes it along the local right axis with
 * an ejectForce impulse, and destroys it after shellLifetime seconds; the prefab needs a
 * Rigidbody.
 */
using UnityEngine;

//throws a spent shell out of the weapon's chamber
public class ejection : MonoBehaviour
{
    [SerializeField]
    GameObject shell;
    [SerializeField]
    float ejectForce;
    [SerializeField]
    float shellLifetime;

    public void Eject()
    {
        GameObject spent = Instantiate(shell, transform.position, transform.rotation);
        spent.GetComponent<Rigidbody>().AddForce(transform.right * ejectForce, ForceMode.Impulse);
        Destroy(spent, shellLifetime);
    }
}
