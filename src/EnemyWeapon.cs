using UnityEngine;

//on an enemy's weapon collider: tells the enemy when the weapon touches the player
public class EnemyWeapon : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 8)
        {
            transform.root.GetComponent<BaseEnemy>().HitDetected();
        }
    }
}
