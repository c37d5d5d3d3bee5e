/*
 * Abstract MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public abstract class BaseRangedEnemy : MonoBehaviour
{
    private void Start()
    {

    }

    private void Update()
    {

    }

}
