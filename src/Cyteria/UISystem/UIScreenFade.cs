using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Cyteria.UISystem
{
    /// <summary>
    /// Adds the visual fade: a full-screen Image goes to fadeColor on Out and to clear on In, over
    /// fadeTime, beside the base's sound fade and returned wait.
    /// </summary>
    public class UIScreenFade : ScreenFade
    {
        public Image fadeImage;

        public override WaitForSeconds In(bool fadeVolume = true)
        {
            if (gameObject.activeInHierarchy)
                StartCoroutine(SetColor(fadeTime, Color.clear));

            return base.In(fadeVolume);
        }

        public override WaitForSeconds Out(bool fadeVolume = true)
        {
            if (gameObject.activeInHierarchy)
                StartCoroutine(SetColor(fadeTime, fadeColor));

            return base.Out(fadeVolume);
        }

        /// <summary>
        /// Lerps from the colour when the fade starts, as the base does with the volume.
        /// </summary>
        IEnumerator SetColor(float duration, Color finalColor)
        {
            float alpha = 0;
            Color startColor = fadeImage.color;
            while (alpha < 1)
            {
                alpha += Time.deltaTime / duration;
                alpha = Mathf.Clamp01(alpha);
                fadeImage.color = Color.Lerp(startColor, finalColor, alpha);
                yield return null;
            }
        }
    }
}
