/*
 * Runs the end of a round. Each frame it locks and hides the cursor while a game is on and not
 * paused, and it watches the flock for a loss or a win. Once one is seen, a flag makes later
 * frames ignore both checks. A loss starts the sinking sequence, which loads scene 1 after 11
 * seconds; a win fades out to the end menu. It also sends analytics events for game start, game
 * end and social clicks, and keeps a persistent count of games played.
 */
using Cyteria;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Cyteria.UISystem;
using UnityEngine.Analytics;

namespace BlowTheHenDown
{
	public class GameManager : MonoBehaviour
	{
		public enum Social { Instagram, Twitter, Facebook, MoreGames }

		public static GameManager instance;
		public AudioMixer audioMixer;
		public bool inGame;
		public FlocManager flocManager;
		public UIScreenFade screenFade;

		private bool endConditionReached;
		public GameObject inGameBlock;
		public GameObject endPosBlock;
		public MenuManager menuManager;
		public Menu endMenu;
		public Animator sea;
		public SceneLoader sceneLoader;
		public AudioSource badEndClip;

		private void Awake()
		{
			// Gives other scripts, such as InGame, one reachable instance; a later Awake on
			// another instance replaces it.
			instance = this;
		}

		private void Update()
		{
			bool lockCursor = !PauseManager.inPause && inGame;
			LockCursor(lockCursor);
			if (inGame && !endConditionReached)
			{
				if(flocManager.GetOver)
				{
					endConditionReached = true;
					StartCoroutine(BadEnd());
				}
				if(flocManager.Resolved)
				{
					endConditionReached = true;
					StartCoroutine(EndPos());
				}
			}
		}

		private IEnumerator EndPos()
		{
			Debug.Log("End Positive");
			ReportEnd(true);
			// Waits 3 s before fading, so the win moment stays on screen.
			yield return new WaitForSeconds(3f);
			yield return screenFade.Out();
			audioMixer.FindSnapshot("Intro").TransitionTo(0.5f);
			inGameBlock.SetActive(false);
			endPosBlock.SetActive(true);
			menuManager.ShowMenu(endMenu);
			yield return screenFade.In();
		}

		private IEnumerator BadEnd()
		{
			Debug.Log("End Negative");
			ReportEnd(false);
			sea.SetTrigger("Sink");
			badEndClip.Play();
			yield return new WaitForSeconds(11f);
			sceneLoader.LoadScene(1);
		}

		private void LockCursor(bool value)
		{
			if (value)
			{
				Cursor.lockState = CursorLockMode.Locked;
				Cursor.visible = false;
			}
			else
			{
				Cursor.lockState = CursorLockMode.None;
				Cursor.visible = true;
			}
		}

		public void OpenUrl(string url)
		{
			Application.OpenURL(url);
		}

		public void ReportEnd(bool victory)
		{
			AnalyticsEvent.Custom("endGame", new Dictionary<string, object>{
				{"victory" , victory ? 1 : 0 },
				{"elapsed_time" , flocManager.ElapsedTime}
			});
		}

		public void ReportStart()
		{
			string key = "PlayedGames";
			// The count is read, incremented and saved before the event is sent, so the first game
			// ever reports 1.
			int playedGames = PlayerPrefs.GetInt(key, 0);
			playedGames++;
			PlayerPrefs.SetInt(key, playedGames);
			PlayerPrefs.Save();
			AnalyticsEvent.Custom("startGame", new Dictionary<string, object>{
				{"playedGames", playedGames}
			});
		}

		public void ReportSocial(int value)
		{
			// The int comes from the caller and is cast to Social: 0 sends "Instagram" and 3 sends
			// "MoreGames", while any value outside 0–3 sends its digits, e.g. 5 sends "5".
			AnalyticsEvent.Custom("social", new Dictionary<string, object>
			{
				{"type", ((Social)value).ToString() }
			});
		}
	}
}
