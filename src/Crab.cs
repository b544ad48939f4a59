/*
 * Caches the Boss component on the same GameObject when it wakes.
 */
using UnityEngine;

public class Crab : MonoBehaviour
{
    private Boss boss;

    private void Awake()
    {
        boss = gameObject.GetComponent<Boss>();
    }
}
