/*
 * Skinned slider: caches its Slider in Awake, and OnSkinUI applies the slider color block.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (Slider))]
public class FlexibleUISlider : FlexibleUI
{
	Slider slider;

	void Awake ()
	{
		slider = GetComponent<Slider> ();
		Initialize();
	}

	protected override void OnSkinUI ()
	{
		base.OnSkinUI ();
		slider.colors = flexibleUIData.sliderColorBlock;
	}
}
