/*
 * Exposes Application.Quit as a public method that UI events can call.
 */
using UnityEngine;

public class QuitApplication : MonoBehaviour {

	public void Quit()
	{
		Application.Quit();
	}
}
