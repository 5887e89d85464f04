/*
 * Sways the object around its local forward axis with Perlin noise. Noise of about 0..1 maps to
 * about ±amplitude degrees, so 0.75 with amplitude 20 gives 10 degrees.
 */
using UnityEngine;

public class PerlinRotation : MonoBehaviour
{
	public float amplitude = 20f;
	public float speed = 1f;

	private Transform transform;
	private Quaternion startRotation;

	private void Awake()
	{
		transform = GetComponent<Transform>();
		startRotation = transform.rotation;
	}

	// Update is called once per frame
	void Update()
	{

		transform.rotation = startRotation * Quaternion.AngleAxis((Mathf.PerlinNoise(Time.time * speed, 0) - 0.5f) * 2 * amplitude, Vector3.forward);
	}
}
