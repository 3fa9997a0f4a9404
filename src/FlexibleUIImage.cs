/*
 * Skinned image: caches its Image in Awake, and OnSkinUI tints it with the panel color.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (Image))]
public class FlexibleUIImage : FlexibleUI
{
	Image image;

	void Awake ()
	{
		image = GetComponent<Image>();
		Initialize();
	}

	protected override void OnSkinUI ()
	{
		base.OnSkinUI ();
		image.color = flexibleUIData.imageColor;
	}
}
