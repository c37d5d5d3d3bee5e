/*
 * Serializable UnityEvent that carries an int, so events passing a count, such as ammo, remaining
 * enemies or the wave number, can be wired in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class UnityEventInt : UnityEvent<int>
{
}
