/*
 * Melee enemy that uses BaseEnemy's behaviour; its own Start is empty.
 */
using UnityEngine;

public class BaseMeleeEnemy : BaseEnemy
{
    private void Start()
    {
        
    }
}
