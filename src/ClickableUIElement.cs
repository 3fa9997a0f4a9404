/*
 * Base class for clickable images. In Start, Lua show or hide conditions set whether the object is
 * active, and alpha hit testing is turned on when the texture is readable. Hovering swaps in the
 * shared hover material, but only while m_IsCurrentlyInteractable is true, and leaving clears it.
 * OnPointerDown does nothing here and is meant for subclasses.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickableUIElement : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler {

	[SerializeField, TextArea]
	private string m_LuaShowConditions = "";
	[SerializeField, TextArea]
	private string m_LuaHideConditions = "";

	[SerializeField]
	protected bool m_IsCurrentlyInteractable = true;
	[SerializeField]
	protected string m_InteractSound = "click";	// Sound played on interaction


	protected virtual void Start()
	{
		EvaluateHideCondition();

				// Only react to clicks on the visible part of the image.
		if (gameObject.activeInHierarchy)
		{
            Image img = GetComponent<Image>();
            if (img != null)
            {
                // Alpha hit testing reads texture pixels, so it is enabled only for readable
                // textures. With a threshold of 0.01, pixels with alpha below that ignore clicks.
                if (img.mainTexture.isReadable)
                {
                    img.alphaHitTestMinimumThreshold = 0.01f;
                }
            }
		}
	}


	/// <summary>
	/// The show condition wins over the hide condition. Each condition is prefixed with "return "
	/// so Lua yields its boolean. If both are empty, the active state is left unchanged.
	/// </summary>
	public void EvaluateHideCondition()
	{
        if (!string.IsNullOrEmpty(m_LuaShowConditions))
        {
            var result = Lua.Run("return " + m_LuaShowConditions);
            gameObject.SetActive(result.asBool);
        }
        else if (!string.IsNullOrEmpty(m_LuaHideConditions))
        {
            var result = Lua.Run("return " + m_LuaHideConditions);
            gameObject.SetActive(!result.asBool);
        }
    }

	public virtual void OnPointerDown(PointerEventData eventData)
	{
		//overwrite ME
	}


	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		if (m_IsCurrentlyInteractable)
		{
			Material hoverMat = SCGameMgr.Inst.s_HoverMaterial;
			Image image = GetComponent<Image> ();
			if (hoverMat && image) {
				image.material = hoverMat;
			}
		}
	}


	/// <summary>
	/// The material is cleared even when the element is not interactable, so the default look
	/// always comes back.
	/// </summary>
	public virtual void OnPointerExit(PointerEventData eventData)
	{
		Material hoverMat = SCGameMgr.Inst.s_HoverMaterial;
		Image image = GetComponent<Image> ();
		if (hoverMat && image) {
			image.material = null;
		}
	}
}
