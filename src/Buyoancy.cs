/*
 * Bobs the object vertically around its Awake position on a sine wave; frequency scales time in
 * radians per second and amplitude sets the peak offset.
 */
using UnityEngine;

public class Buyoancy : MonoBehaviour
{
    public float amplitude = 1;
    public float frequency = 1;

    Transform transform;
    Vector3 startPosition;

    private void Awake()
    {
        transform = GetComponent<Transform>();
        startPosition = transform.position;
    }

    private void Update()
    {
        transform.position = startPosition + Vector3.up * Mathf.Sin(Time.time * frequency) * amplitude;
    }
}
