using UnityEngine;

/// <summary>
/// Base for UI elements that take their look from one shared FlexibleUIData skin.
/// </summary>
public class FlexibleUI : MonoBehaviour
{
	public FlexibleUIData flexibleUIData;

	/// <summary>
	/// Applies the skin; each element calls it from Awake once it has fetched its own component.
	/// </summary>
	public void Initialize ()
	{
		OnSkinUI ();
	}

	protected virtual void OnSkinUI ()
	{
	}
}
