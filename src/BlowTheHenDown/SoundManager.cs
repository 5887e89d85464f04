/*
 * Plays a random clip from a list at random intervals, with slight pitch variation.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlowTheHenDown
{
	[RequireComponent(typeof(AudioSource))]
	public class SoundManager : MonoBehaviour
	{
		private AudioSource audioSource;

		private float timer;

		public List<AudioClip> randomSounds;
		public bool autoPlay;
		public float minTime = 1;
		public float maxTime = 8;

		public float pitchDeviation = 0.1f;

		private int lastIndex = -1;

		void Awake()
		{
			audioSource = GetComponent<AudioSource>();

			ResetTimer();
		}

		private void FixedUpdate()
		{
			// The timer counts down in FixedUpdate, and autoplay waits until it has expired and
			// the source is idle.
			timer -= Time.fixedDeltaTime;
			if (autoPlay && timer <= 0f && !audioSource.isPlaying)
			{
				PlayRandomSound();
			}
		}

		private void ResetTimer(float minDuration = 0)
		{
			timer = minDuration + Random.Range(minTime, maxTime);
		}

		public void PlayRandomSound()
		{
			int index = Random.Range(0, randomSounds.Count);
			// A repeat of the last index moves to the next one, wrapping around: with 3 clips,
			// last index 2 and a draw of 2, the result is 0.
			if (index == lastIndex)
				index = (index + 1) % randomSounds.Count;

			lastIndex = index;
			audioSource.pitch = 1 + Random.Range(-pitchDeviation, pitchDeviation);
			audioSource.clip = randomSounds[index];
			audioSource.Play();
			// The next delay counts from the start of this clip, e.g. a 2 s clip plus a draw of 3
			// gives 5 s.
			ResetTimer(audioSource.clip.length);
		}
	}
}
