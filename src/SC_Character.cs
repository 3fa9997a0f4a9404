using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.EventSystems;

public class SC_Character : ClickableUIElement {

    private bool m_IgnoreClicks;

	[SerializeField]
	private string m_ConversationTag = "ProtoKae1";

    public override void OnPointerDown(PointerEventData eventData)
    {
        // The click sound plays even while clicks are being ignored.
        if (m_IsCurrentlyInteractable)
        {
            SCAudioMgr.Inst.PlaySoundByName(m_InteractSound);
        }

        // Only this character's own flag is checked, so it blocks only characters that received
        // OnConversationStart.
        if (!m_IgnoreClicks)
        {
            DialogueManager.StartConversation(m_ConversationTag);
        }
    }

    // These two functions handle the sum quirk where you can swap between different characters while in a conversation with one
    // We just need to make sure we don't start conversations with other character while still in a conversation
    public void OnConversationStart(Transform actor)
    {
        Debug.Log(string.Format("Starting conversation with {0}", actor.name));
        // Cleared again only by OnConversationEnd, so a missed end message leaves this character
        // unclickable.
        m_IgnoreClicks = true;
    }

    public void OnConversationEnd(Transform actor)
    {
        Debug.Log(string.Format("Ending conversation with {0}", actor.name));
        m_IgnoreClicks = false;
    }
}
