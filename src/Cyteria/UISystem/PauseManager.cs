/*
 * Pauses and resumes by setting Time.timeScale to 0 or 1 after raising onPause or onResume, and
 * keeps the state in a static flag readable without an instance. Awake resets the flag and the
 * time scale, so a newly loaded scene starts running.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Cyteria.UISystem
{
    public class PauseManager : MonoBehaviour
    {
        public static PauseManager instance = null;

        public UnityEvent onPause;
        public UnityEvent onResume;

        private static bool m_inPause;

        public static bool inPause
        {
            get
            {
                return m_inPause;
            }
        }

        void Awake()
        {
            instance = this;
            m_inPause = false;
            Time.timeScale = 1;
        }

        /// <summary>
        /// The events fire before the time scale and the flag change, so listeners still see the
        /// previous state; Pause(true) called twice raises onPause twice.
        /// </summary>
        public void Pause(bool inPause)
        {
            if (inPause)
            {
                if (onPause != null)
                {
                    onPause.Invoke();
                }
            }
            else
            {
                if (onResume!=null)
                {
                    onResume.Invoke();
                }
            }

            if (inPause)
            {
                Time.timeScale = 0;
            } 
            else
            {
                Time.timeScale = 1;
            }
            
            m_inPause = inPause;
        }

        public void TogglePause()
        {
            Pause(!m_inPause);
        }
    }
}
