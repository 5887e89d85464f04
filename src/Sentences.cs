/*
 * Maps voice clip names to subtitle text. Awake fills a fixed list of clip-name and message pairs.
 * GetSentence returns the message of the first entry whose clip field equals the given AudioClip's
 * name, which is how IntroManager gets the caption for each spoken clip.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sentences : MonoBehaviour
{
	[System.Serializable]
	public class Sentence
	{
		public string clip;
		public string message;

		public Sentence(string clip, string message)
		{
			this.clip = clip;
			this.message = message;
		}
	}

	private List<Sentence> sentences;

	// Use this for initialization
	void Awake()
	{
		// Filled in Awake so the list exists before any Start-time code calls GetSentence.
		sentences = new List<Sentence>();
		sentences.Add(new Sentence("intro_01", "Arrg these damn hens, they do nothing but multiply!"));
		sentences.Add(new Sentence("intro_02", "Of course it was a bad idea to load them on board"));
		sentences.Add(new Sentence("intro_03", "Ahoy jim lad, ye get rid of them before they make us running out of space and make us feed the fishes!"));
		sentences.Add(new Sentence("insult_01", "Scallywag"));
		sentences.Add(new Sentence("insult_02", "Son of a biscuit eater"));
		sentences.Add(new Sentence("insult_03", "Bilge rat"));
		sentences.Add(new Sentence("insult_04", "Landlubber "));
		sentences.Add(new Sentence("insult_05", "Scurvy dog"));
		sentences.Add(new Sentence("insult_06", "Salty sea-dog"));
		sentences.Add(new Sentence("insult_07", "Arrrrr"));
		sentences.Add(new Sentence("insult_08", "Yarrrr"));
		sentences.Add(new Sentence("insult_09", "Harrrr"));
		sentences.Add(new Sentence("insult_10", "Damn Cackle fruits!"));
		sentences.Add(new Sentence("shot_01", "Ahoy landlubber It's not so easy to get rid of a sea hen boy!"));
		sentences.Add(new Sentence("shot_02", "Damn bilge rat, try something more effective!"));
		sentences.Add(new Sentence("shot_03", "Avast! You are useful as a dead seagull"));
		sentences.Add(new Sentence("quick_01", "Smartly Scallywag, they are making us sink!"));
		sentences.Add(new Sentence("cannon_01", "Chicken in the hole!"));
		sentences.Add(new Sentence("cannon_02", "Yo-Ho! It will make a great bang"));
		sentences.Add(new Sentence("cannon_03", "Blimey, It fits perfectly!"));
		sentences.Add(new Sentence("afterFire_01", "Feed the fishes scallywag"));
		sentences.Add(new Sentence("afterFire_02", "I don't think we'll ever see it again"));
		sentences.Add(new Sentence("afterFire_03", "Arrg, We'll give no quarter to these feathered devils"));
		sentences.Add(new Sentence("afterFire_04", "Dead hen tell no tales"));
		sentences.Add(new Sentence("final_01", "Ahoy! Great job! I hope you left a couple for dinner! Yo-Ho-Ho!"));
	}

	public string GetSentence(AudioClip clip)
	{
		Sentence sentence = sentences.Find(x => x.clip == clip.name);
		if (sentence != null)
			return sentence.message;
		// A name with no entry returns an empty string instead of null, so callers can display the
		// result directly.
		return string.Empty;
	}
}
