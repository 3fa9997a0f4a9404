using UnityEngine;

/// <summary>
/// Shows and hides the start menu's panel.
/// </summary>
public class ShowPanels : MonoBehaviour {

	public GameObject menuPanel;

	public void HideMenu()
	{
		menuPanel.SetActive (false);
	}
}
