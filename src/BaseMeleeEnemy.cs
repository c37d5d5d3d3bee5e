using UnityEngine;

public class BaseMeleeEnemy : MonoBehaviour
{
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
