/*
 * Loads scenes by name or build index after an optional screen fade-out, and remembers a main
 * scene in a static field shared by all loaders. The first loader to wake records the active scene
 * as main unless a later one with overrideMainScene replaces it; LoadMainScene goes back to that
 * scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cyteria.UISystem
{
    public class SceneLoader : MonoBehaviour
    {
        public bool overrideMainScene;
        private static string mainScene = string.Empty;
        private ScreenFade m_screenFade;
        public ScreenFade screenFade
        {
            get
            {
                // Lazily finds and caches a ScreenFade; Unity's bool check treats a destroyed fade
                // as missing, so it is searched for again.
                if (!m_screenFade)
                {
                    m_screenFade = GameObject.FindObjectOfType<ScreenFade>();
                }

                return m_screenFade;
            }
        }

        void Awake()
        {
            if (mainScene == string.Empty || overrideMainScene)
            {
                mainScene = SceneManager.GetActiveScene().name;
            }
        }

        public void LoadScene(string sceneName)
        {
            StartCoroutine(LoadSceneAsync(sceneName));
        }

        public void LoadScene(int sceneNum)
        {
            StartCoroutine(LoadSceneAsync(sceneNum));
        }

        public void ReloadCurrentScene()
        {
            LoadScene(SceneManager.GetActiveScene().name);
        }

        public void LoadMainScene()
        {
            LoadScene(mainScene);
        }

        IEnumerator LoadSceneAsync(string sceneName)
        {
            if (screenFade)
            {
                screenFade.fadeTime = 0.8f;
                // fadeTime is set before Out so the returned wait lasts 0.8 s, and the scene loads
                // only after that wait.
                yield return screenFade.Out();
            }

            SceneManager.LoadScene(sceneName);
        }

        IEnumerator LoadSceneAsync(int sceneNum)
        {
            if (screenFade)
            {
                screenFade.fadeTime = 0.8f;
                yield return screenFade.Out();
            }

            SceneManager.LoadScene(sceneNum);
        }

        public void Exit()
        {
            Debug.Log("Exit from application");
            Application.Quit();
        }
    }
}
