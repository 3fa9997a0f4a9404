/*
 * Keeps this GameObject alive across scene loads from Start onward.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {

	void Start()
	{
		DontDestroyOnLoad(gameObject);
	}
}
