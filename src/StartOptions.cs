using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;


public class StartOptions : MonoBehaviour {

	// Designer fields
	public MenuSettings menuSettingsData;		// Storage for settings data, must be attached at all times
	public int sceneToStart = 1;				// Not read: the Play button loads menuSettingsData.nextSceneIndex

	public bool changeScenes;					// Turn this on if your scene changes with the Play button
	public bool changeMusicOnStart;

	public CanvasGroup fadeOutImageCanvasGroup;
	public Image fadeImage;				// Reference to the image that is used to fade to black, must have its own Canvas Group
	[HideInInspector] public AnimationClip fadeAlphaAnimationClip;		// Reference to the animation that fades out a black image and reveals the game

	[HideInInspector] public bool inMainMenu = true;	// Bool for if we are in the main menu
	float fastFadeIn = 0.01f;

	PlayMusic playMusic;				// At runtime this will be an object that has all the functions for the music loops
	ShowPanels showPanels;					// Reference to the ShowPanels script will be assigned at runtime
	CanvasGroup menuCanvasGroup;			// At runtime this will be the canvas group of the menu

	/// <summary>
	/// ShowPanels, PlayMusic and a CanvasGroup are expected on this same object.
	/// </summary>
	void Awake ()
	{
		showPanels = GetComponent<ShowPanels>();	// Assigns reference to the show panels script
		playMusic = GetComponent<PlayMusic>();		// Gets the playmusic script attached to this object
		menuCanvasGroup = GetComponent<CanvasGroup>();	// Gets the canvas group used to fade the menu

		// menuSettingsData and fadeImage must be assigned or Awake throws.
		fadeImage.color = menuSettingsData.sceneChangeFadeColor;	// Grabs the color for the fade image from our settings
	}

	/// <summary>
	/// Music fades only when a new loop is configured; the existing loop keeps playing otherwise.
	/// </summary>
	public void StartButtonClicked()
	{
		if (menuSettingsData.musicLoopToChangeTo != null) {
			playMusic.FadeDown (menuSettingsData.menuFadeTime);
		}
		// A non-zero nextSceneIndex takes the scene-change path; zero starts the game in this
		// scene.
		if (menuSettingsData.nextSceneIndex != 0) {
			// Invoke finds LoadDelayed by its string name, so renaming the method silently stops
			// the load.
			Invoke ("LoadDelayed", menuSettingsData.menuFadeTime);	// Invokes the scene load delayed so we see our fade animation before the scene is loaded.

			StartCoroutine (FadeCanvasGroupAlpha (0f, 1f, fadeOutImageCanvasGroup));
		} else {
			StartGameInScene ();
		}

	}

	/// <summary>
	/// Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled menu from reacting
	/// to loads.
	/// </summary>
	void OnEnable()
	{
		// Subscribe to scene loaded events
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += SceneWasLoaded;
	}
	void OnDisable()
	{
		// Unsubscribe from scene loaded events
		UnityEngine.SceneManagement.SceneManager.sceneLoaded -= SceneWasLoaded;
	}

	void SceneWasLoaded(Scene scene, LoadSceneMode mode)
	{
		// All of the setup for the music to have just started the clip from the begininng and fade it in work
		if (menuSettingsData.musicLoopToChangeTo != null) {
			playMusic.PlayLevelMusic ();
		}
	}

	public void LoadDelayed()
	{
		inMainMenu = false;
		showPanels.HideMenu ();
		UnityEngine.SceneManagement.SceneManager.LoadScene (menuSettingsData.nextSceneIndex);
	}

	public void HideDelayed()
	{
		// Tell the show panels script to hide the menu in this scene
		showPanels.HideMenu();
	}

	public void StartGameInScene()
	{
		inMainMenu = false;
		// PlayNewMusic is also invoked by name and waits until the menu fade has finished.
		if (menuSettingsData.musicLoopToChangeTo != null) {
			Invoke ("PlayNewMusic", menuSettingsData.menuFadeTime);
		}

		StartCoroutine (FadeCanvasGroupAlpha (1f, 0f, menuCanvasGroup));
	}

	/// <summary>
	/// Fades over menuFadeTime, then always hides the menu via HideDelayed.
	/// </summary>
	public IEnumerator FadeCanvasGroupAlpha (float startAlpha, float endAlpha, CanvasGroup canvasGroupToFadeAlpha)
	{
		float elapsedTime = 0;
		float totalDuration = menuSettingsData.menuFadeTime;

		// With a fade time of zero the loop never runs, so alpha is left unchanged before hiding.
		while (elapsedTime < totalDuration) {
			elapsedTime += Time.deltaTime;
			// Lerp clamps its factor, so a last frame that overshoots still lands exactly on
			// endAlpha; halfway through a 0 to 1 fade, alpha is 0.5.
			canvasGroupToFadeAlpha.alpha = Mathf.Lerp(startAlpha, endAlpha, (elapsedTime / totalDuration));
			yield return null;			// This causes Unity to wait till next interval to resume.
		}

		HideDelayed ();

		Debug.Log ("Coroutine done. Game started in same scene! Put your game starting stuff here.");
	}

	public void PlayNewMusic()
	{
		// The near-instant fade-up restores volume after FadeDown before the new loop starts.
		playMusic.FadeUp (fastFadeIn);
		playMusic.PlaySelectedMusic( menuSettingsData.musicLoopToChangeTo );
	}
}
