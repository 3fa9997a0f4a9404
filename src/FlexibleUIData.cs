/*
 * Shared skin asset with button, panel, slider and text colors plus a font for the FlexibleUI
 * components.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(menuName = "Flexible UI Data")]
public class FlexibleUIData : ScriptableObject
{
	[Header ("Button Colors")]
	public ColorBlock buttonColorBlock;

	[Header ("Panel Color")]
	public Color imageColor;

	[Header ("Slider Colors")]
	public ColorBlock sliderColorBlock;

	[Header ("Text Attributes")]
	public Font font;
	public Color textColor;
}
