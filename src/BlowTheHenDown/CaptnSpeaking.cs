/*
 * Plays random voice lines from four clip lists. Awake wires listeners to the scene's attractor
 * activator and to each cannon's load and shot events, and FixedUpdate rolls for an insult every
 * physics step. All of these paths go through CanSpeak, which combines a random roll with a silent
 * source and a gap of over five seconds since the last line, and Speak, which records the time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace BlowTheHenDown
{
    public class CaptnSpeaking : MonoBehaviour
    {
        AudioSource audioSource;

        public List<AudioClip> attractorClip;
        public List<AudioClip> loadCannonClip;
        public List<AudioClip> shotCannonClip;
        public List<AudioClip> insultClip;

        private float lastSpeakTime;

        private void Awake()
        {
            // Needs an AttractorActivator in the scene; only one found instance gets a listener,
            // and only cannons present at Awake are wired.
            AttractorActivator atrActivator = FindObjectOfType<AttractorActivator>();
            List<Cannon> cannons = new List<Cannon>();
            cannons.AddRange(FindObjectsOfType<Cannon>());

            audioSource = GetComponent<AudioSource>();

            atrActivator.onAttract.AddListener(() =>
            {
                if (CanSpeak())
                    Speak(RandomElement(attractorClip));
            }
            );

            foreach (var cannon in cannons)
            {
                cannon.onPlaceObject.AddListener(() =>
                {
                    if (CanSpeak(0.3f))
                        Speak(RandomElement(loadCannonClip));
                }
                );

                cannon.onShot.AddListener(() =>
                {
                    if (CanSpeak(0.3f))
                        Speak(RandomElement(shotCannonClip));
                }
                );
            }
        }

        private void FixedUpdate()
        {
            // At 50 physics steps per second, a 0.002 chance is roughly one attempt every 10
            // seconds, still subject to the five-second gap.
            if (CanSpeak(0.002f))
            {
                Speak(RandomElement(insultClip));
            }
        }

        bool CanSpeak(float frequency = 1)
        {
            // The float Range includes 1, so a frequency of 1 always passes the roll.
            return Random.Range(0f, 1f) <= frequency && !audioSource.isPlaying && Time.time - lastSpeakTime > 5;
        }

        void Speak(AudioClip clip)
        {
            audioSource.PlayOneShot(clip);
            lastSpeakTime = Time.time;
        }

        T RandomElement<T>(List<T> list)
        {
            // The integer Range excludes the maximum, giving indices 0 to Count-1; an empty list
            // throws.
            return list[Random.Range(0, list.Count)];
        }
    }
}
