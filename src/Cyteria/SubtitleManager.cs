/*
 * Shows a line in a UI Text and clears it after its duration; each new line stops the pending
 * clear, so only the latest line's timer erases.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Cyteria
{
    public class SubtitleManager : MonoBehaviour
    {
        public Text subtitleText;

        private Coroutine eraseLater;

        /// <summary>
        /// A newer subtitle cancels the erasing of the one it replaces.
        /// </summary>
        public void ShowSubtitle(string text, float duration)
        {
            if (eraseLater != null)
            {
                StopCoroutine(eraseLater);
            }

            subtitleText.text = text;
            // For example, ShowSubtitle with A for 3 s, then B for 1 s a second later, clears B at
            // second 2, and A's timer never fires.
            eraseLater = StartCoroutine(EraseAfter(duration));
        }

        public void EraseSubtitle()
        {
            subtitleText.text = string.Empty;
        }

        private IEnumerator EraseAfter(float duration)
        {
            yield return new WaitForSeconds(duration);
            EraseSubtitle();
        }
    }
}
