/*
 * Destroys its GameObject once delay seconds have passed after Start.
 */
using System.Collections;
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    public float delay = 5;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(delay);
        Destroy(gameObject);
    }
}
