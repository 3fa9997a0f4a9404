/*
 * Skinned button: caches its Button before Initialize, then OnSkinUI applies the data's button
 * colors.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class FlexibleUIButton : FlexibleUI
{
	Button button;

	void Awake ()
	{
		button = GetComponent<Button> ();
		Initialize();
	}

	protected override void OnSkinUI ()
	{
		base.OnSkinUI ();
		button.colors = flexibleUIData.buttonColorBlock;
	}
}
