/*
 * Asset describing one enemy attack: its animation clip and trigger, damage, range, and the window
 * within the clip when weapon colliders are on. Awake derives the trigger hash and the two
 * durations that BaseEnemy.Attack waits through.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "Attack", menuName = "ScriptableObjects/EnemyAttack", order = 1)]
public class AttackSO : ScriptableObject
{
    public AnimationClip clip;

    public float range;

    public float enableColliderTime;
    public float disableColliderTime;
    public float attackDamage;
    public string attackTrigger;

    [HideInInspector]
    public int hash { get; private set; }
    [HideInInspector]
    public float remainingLenght { get; private set; }
    [HideInInspector]
    public float activateLength{ get; private set; }

    void Awake()
    {
        hash = Animator.StringToHash(attackTrigger);
        // Example: a 1.5 s clip with the colliders on at 0.4 and off at 0.7 gives activateLength
        // 0.3 and remainingLenght 0.8. Attack then waits 0.4, then 0.3, then 0.8 plus attackDelay.
        activateLength = disableColliderTime - enableColliderTime;
        remainingLenght = clip.length - disableColliderTime;
    }

}
