/*
 * Skinned text: OnSkinUI always sets the text color, and sets the shared font only when
 * useMainFont is true.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (Text))]
public class FlexibleUIText : FlexibleUI
{
	Text text;
	public bool useMainFont = true;

	void Awake ()
	{
		text = GetComponent<Text> ();
		Initialize();
	}

	protected override void OnSkinUI ()
	{
		base.OnSkinUI ();

		text.color = flexibleUIData.textColor;
		if (useMainFont) {
			text.font = flexibleUIData.font;
		}
	}
}
