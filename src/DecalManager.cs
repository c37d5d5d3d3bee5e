/*
 * Keeps at most maxDecals registered objects. AddDecal queues each new object and, when the queue
 * is full, destroys the oldest first. With a cap of 50, the 51st decal removes the first one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DecalManager : MonoBehaviour
{
    [SerializeField]
    private int maxDecals = 50;

    Queue<GameObject> decals;

    private void Awake()
    {
        decals = new Queue<GameObject>();
    }

    public void AddDecal(GameObject decal)
    {
        if(decals.Count >= maxDecals)
        {
            Destroy(decals.Dequeue());
        }

        decals.Enqueue(decal);
    }

}
