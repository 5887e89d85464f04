/*
 * Handles the start from the title screen. The menu is shown on every call, but only the first
 * call fades out, enables the intro objects and removes this object.
 */
using Cyteria.UISystem;
using System.Collections;
using UnityEngine;

public class Main : MonoBehaviour
{
	public GameObject introBlock;
	public UIScreenFade screenFade;
	public MenuManager manuManager;
	public Menu mainMenu;

	private bool started;

	public void StartGame()
	{
		manuManager.ShowMenu(mainMenu);
		if (!started)
		{
			started = true;
			StartCoroutine(StartGameAnimation());
		}
	}

	private IEnumerator StartGameAnimation()
	{
		yield return screenFade.Out();
		introBlock.SetActive(true);
		Destroy(gameObject);
		yield return screenFade.In();
	}
}
