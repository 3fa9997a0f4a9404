using UnityEngine;

/// <summary>
/// Start menu settings that StartOptions reads: the scene change fade and the level's music loop.
/// </summary>
[CreateAssetMenu(menuName = "Menu Settings")]
public class MenuSettings : ScriptableObject
{
	public Color sceneChangeFadeColor = Color.black;
	public AudioClip musicLoopToChangeTo;
	public float menuFadeTime = 1f;
	public int nextSceneIndex = 1;
}
