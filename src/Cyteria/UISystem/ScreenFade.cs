/*
 * Abstract base for a screen fade that also fades the global listener volume. In ramps the volume
 * to 1 and Out ramps it to 0 over fadeTime, and each returns a WaitForSeconds of the same length
 * for a calling coroutine to yield on. Start runs In when fadeOnStart is set.
 */
using System.Collections;
using UnityEngine;

namespace Cyteria.UISystem
{
    public abstract class ScreenFade : MonoBehaviour
    {
        [Tooltip("Fade duration")]
        public float fadeTime = 0.5f;
        [Tooltip("Screen color at maximum fade")]
        public Color fadeColor = new Color(0.01f, 0.01f, 0.01f, 1);
        public bool fadeOnStart = true;
        public void Start()
        {
            if (fadeOnStart)
            {
                In();
            }
        }

        public virtual WaitForSeconds In(bool fadeVolume = true)
        {
            // Coroutines need an active object, so an inactive one leaves the volume alone but
            // still returns the wait.
            if (fadeVolume && gameObject.activeInHierarchy)
                StartCoroutine(SetAudio(fadeTime, 1));

            return new WaitForSeconds(fadeTime);
        }

        public virtual WaitForSeconds Out(bool fadeVolume = true)
        {
            if (fadeVolume && gameObject.activeInHierarchy)
                StartCoroutine(SetAudio(fadeTime, 0));

            return new WaitForSeconds(fadeTime);
        }

        IEnumerator SetAudio(float duration, float finalVolume)
        {
            float alpha = 0;
            // Example: fading from 0.4 to 0 over 0.8 s, the volume is 0.2 after 0.4 s.
            float startVolume = AudioListener.volume;
            while (alpha < 1)
            {
                alpha += Time.deltaTime / duration;
                alpha = Mathf.Clamp01(alpha);
                AudioListener.volume = Mathf.Lerp(startVolume, finalVolume, alpha);
                yield return null;
            }
        }
        
    }
}
