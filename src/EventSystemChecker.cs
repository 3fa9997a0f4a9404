using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class EventSystemChecker : MonoBehaviour {

	public static EventSystem menuEventSystem;

	/// <summary>
	/// BeforeSceneLoad runs once, before the first scene loads, so that scene is covered too.
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	public static void InitSceneCallback()
	{
		// Subscribe to scene loaded events
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += SceneWasLoaded;
	}
	/// <summary>
	/// Runs after each load, so a menu's OnEnable in the new scene can still see the old, destroyed
	/// system.
	/// </summary>
	public static void SceneWasLoaded(Scene scene, LoadSceneMode mode)
	{
		// Tries to find an Event system in the scene
		menuEventSystem = FindObjectOfType<EventSystem> ();

		// Checks to see if we need to make our own system
		if (menuEventSystem == null) {
			// If it is null we make our own
			GameObject eSys = new GameObject ("EventSystem");
			menuEventSystem = eSys.AddComponent<EventSystem> ();
			// Forcing the module active keeps input working without its usual activation checks.
			eSys.AddComponent<StandaloneInputModule> ().forceModuleActive = true;
		}
	}
}
