using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the start menu's music on this object's AudioSource, fading it down and up, and starts the
/// level's loop once the next scene has loaded.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class PlayMusic : MonoBehaviour {

	AudioSource musicSource;
	float fullVolume;
	Coroutine fade;

	void Awake ()
	{
		musicSource = GetComponent<AudioSource> ();
		fullVolume = musicSource.volume;
	}

	/// <summary>
	/// The loop is MenuSettings.musicLoopToChangeTo, restarted from the beginning and faded in.
	/// </summary>
	public void PlayLevelMusic ()
	{
		MenuSettings settings = GetComponent<StartOptions> ().menuSettingsData;
		musicSource.volume = 0f;
		PlaySelectedMusic (settings.musicLoopToChangeTo);
		FadeUp (settings.menuFadeTime);
	}

	public void PlaySelectedMusic (AudioClip clipToPlay)
	{
		musicSource.clip = clipToPlay;
		musicSource.loop = true;
		musicSource.Play ();
	}

	public void FadeUp (float fadeTime)
	{
		FadeTo (fullVolume, fadeTime);
	}

	public void FadeDown (float fadeTime)
	{
		FadeTo (0f, fadeTime);
	}

	void FadeTo (float targetVolume, float fadeTime)
	{
		if (fade != null) {
			StopCoroutine (fade);
		}
		fade = StartCoroutine (Fade (targetVolume, fadeTime));
	}

	IEnumerator Fade (float targetVolume, float fadeTime)
	{
		float startVolume = musicSource.volume;
		float elapsedTime = 0f;
		while (elapsedTime < fadeTime) {
			elapsedTime += Time.deltaTime;
			musicSource.volume = Mathf.Lerp (startVolume, targetVolume, elapsedTime / fadeTime);
			yield return null;
		}
		musicSource.volume = targetVolume;
		fade = null;
	}
}
