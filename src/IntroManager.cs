/*
 * Plays the opening scene. It switches to the Intro mixer snapshot and waits 1.5 s, then speaks
 * each intro clip with its subtitle, leaving a 0.8 s gap after each one. Starting the level then
 * either reloads the scene, or fades out, enables the in-game objects, destroys this object and
 * clears the subtitle. Skip cuts the sequence short, and ended stops the level from being started
 * twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Cyteria.UISystem;

public class IntroManager : MonoBehaviour
{
	private Coroutine introAnimation;
	public AudioMixer audioMixer;
	public List<AudioClip> introPhrases = new List<AudioClip>();
	public AudioSource captnAudio;
	public UIScreenFade screenFade;
	public Cyteria.SubtitleManager subtitleManager;
	public Sentences sentences;
	public bool ended;
	public Menu introMenu;
	[Header("Start Game")]
	public MenuManager menuManager;
	public GameObject inGameBlock;
	public bool reloadScene;
	public SceneLoader sceneLoader;
	


	private void Start()
	{
		introAnimation = StartCoroutine(IntroAnimation());
		menuManager.ShowMenu(introMenu);
	}

	private IEnumerator IntroAnimation()
	{
		audioMixer.FindSnapshot("Intro").TransitionTo(0.5f);
		yield return new WaitForSeconds(1.5f);
		for (int i = 0; i < introPhrases.Count; i++)
		{
			// The subtitle text is looked up by the clip's name and stays up for the clip's
			// length.
			subtitleManager.ShowSubtitle(sentences.GetSentence(introPhrases[i]), introPhrases[i].length);
			yield return PlayAudio(captnAudio, introPhrases[i]);
			yield return new WaitForSeconds(0.8f);
		}
		StartCoroutine(StartLevel());
	}

	private IEnumerator StartLevel()
	{
		// Set first so a Skip during the fade or reload does nothing.
		ended = true;
		if (reloadScene)
		{
			yield return new WaitForSeconds(1.5f);
			sceneLoader.ReloadCurrentScene();
		}
		else
		{
			yield return screenFade.Out();
			inGameBlock.SetActive(true);
			Destroy(gameObject);
			subtitleManager.EraseSubtitle();
			yield return screenFade.In();
		}
	}

	public void Skip()
	{
		if (!ended)
		{
			StopCoroutine(introAnimation);
			StartCoroutine(StartLevel());
		}
	}

	private static WaitForSeconds PlayAudio(AudioSource source, AudioClip clip)
	{
		// PlayOneShot returns at once, so the caller yields the returned wait to hold for the
		// clip's length.
		source.PlayOneShot(clip);
		return new WaitForSeconds(clip.length);
	}
}
