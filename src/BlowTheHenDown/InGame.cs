/*
 * Starts a round on its first frame. It switches the mixer to the InGame snapshot, starts the
 * flock dropping, shows the in-game menu and sets GameManager's inGame flag, which turns on the
 * cursor lock and end checks there.
 */
using Cyteria.UISystem;
using UnityEngine;
using UnityEngine.Audio;

namespace BlowTheHenDown
{
	public class InGame : MonoBehaviour
	{
		public AudioMixer audioMixer;
		public FlocManager flocManager;
		public MenuManager menuManager;
		public Menu inGameMenu;
		// Use this for initialization
		void Start()
		{
			audioMixer.FindSnapshot("InGame").TransitionTo(0.5f);
			flocManager.StartDrop();
			menuManager.ShowMenu(inGameMenu);
			GameManager.instance.inGame = true;
		}
	}
}
