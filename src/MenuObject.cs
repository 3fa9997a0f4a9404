using UnityEngine;

public class MenuObject : MonoBehaviour {

	public GameObject firstSelectedObject;				// The button that should be selected as soon as the menu opens

	/// <summary>
	/// Requires EventSystemChecker to have found or made a system already.
	/// </summary>
	public void SetFirstSelected()
	{
		// Present this canvas's designated first selected button to the event system
		EventSystemChecker.menuEventSystem.SetSelectedGameObject (firstSelectedObject);
	}
	public void OnEnable()
	{
		// Unity's null check is also true for a destroyed system from the previous scene.
		if (EventSystemChecker.menuEventSystem != null) {
			// If our event system exists we set our first selected button for the controller
			SetFirstSelected ();
		}
	}
}
