using DG.Tweening;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Scene item that either gives an inventory item or, when it cannot, shows a message or
/// conversation.
/// </summary>
public class ItemInScene : ClickableUIElement {

	[SerializeField]
	private bool m_DisappearOnClick;
    [SerializeField]
    private string m_MsgTag = "";

    [SerializeField]
    private string m_AddItemKey = "";
    [SerializeField]
    private string m_OnlyAllowPickupDuringQuest = "";

    [SerializeField]
    private string m_MsgOnPickup = "";
    [SerializeField]
    private string m_StartConversationOnPickup = "";
    [SerializeField]
    private string m_StartConversationOnInteract = "";

    [SerializeField]
    private string m_LuaExecuteOnPickup = "";
    [SerializeField]
    private string m_LuaExecuteOnInteract = "";

    public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);

		// Only the left button does anything; other buttons fall through the switch.
		switch (eventData.button) {
		
		case PointerEventData.InputButton.Left:

                bool success = false; //to know if clicked on something else than SFX button etc

                if (!string.IsNullOrEmpty(m_AddItemKey))
                {
                    bool canPickup = true;
                    if (!string.IsNullOrEmpty(m_OnlyAllowPickupDuringQuest))
                    {
                        // Pickup is allowed only while the named quest is active.
                        if (QuestLog.GetQuestState(m_OnlyAllowPickupDuringQuest) != QuestState.Active)
                        {
                            canPickup = false;
                        }
                    }

                    if (canPickup)
                    {
                        SCGameMgr.Inst.AddItem(m_AddItemKey, true);
                        success = true;
                    }
                }


                // success is true only when the item was actually added.
                if (success)
                {
                    if (!string.IsNullOrEmpty(m_MsgOnPickup))
                    {
                        SCGameMgr.Inst.ShowMessage(m_MsgOnPickup, true);
                    }
                }
                else
                {
                    // A message tag takes precedence over the interact conversation.
                    if (!string.IsNullOrEmpty(m_MsgTag))
                    {
                        //Show me a message
                        SCGameMgr.Inst.ShowMessage(m_MsgTag, true);
                            // ... but also fallthrough
                    }
                    else if (!string.IsNullOrEmpty(m_StartConversationOnInteract))
                    {
                        DialogueManager.StartConversation(m_StartConversationOnInteract);
                    }
                    // Interact Lua runs whether a message or conversation was started or neither.
                    if (!string.IsNullOrEmpty(m_LuaExecuteOnInteract))
                    {
                        Lua.Run(m_LuaExecuteOnInteract);
                    }
                }


            float DelayTime; //do the things in here based on the TRANSFORM POSITON, not on the Anchor, since it will change because of sorting the grid

                if (success)
                {
		
                    // If we are supposed to disappear we will animate the little icon
                    if (m_DisappearOnClick)
                    {
                        Vector2 screenPos;
                        // With a null camera this screen point matches world space only on an
                        // overlay canvas.
                        screenPos = RectTransformUtility.WorldToScreenPoint(null, transform.position); //screens space has a strange origin.
                        Vector2 BookmarkPos = new Vector2(1716, 1023);//fixed position. WHY? BECAUSE of "low accuracy" and "love".
                        // Travels at 600 pixels per second, so a 1200-pixel trip takes 2 s, used
                        // for both the scale and the move.
                        DelayTime = Vector2.Distance(BookmarkPos, screenPos) / 600; //speed formula, and magic number. It's ok. Stop breathing.

                        transform.DOScale(new Vector3(0.3f, 0.3f, 0.3f), DelayTime); //magic number: scale very small
                        // The item is deactivated only when the move finishes, in
                        // OnMoveTweenComplete.
                        transform.DOMove(new Vector3(BookmarkPos.x, BookmarkPos.y, 0f), DelayTime).OnComplete(OnMoveTweenComplete);
                        // The hover highlight then stops, but further clicks are still handled.
                        m_IsCurrentlyInteractable = false; //we end up not disabling it, since we don't disable it at the first place, but always disable it at the end.
                        SCGameMgr.Inst.PlaySoundByName("GetItem");
                    }
                    else
                    {
                        Vector2 screenPos;
                        screenPos = RectTransformUtility.WorldToScreenPoint(null, transform.position); //screens space has a strange origin.
                        RoomManager.Inst.FloatItemIconToHUD(m_AddItemKey, screenPos.x, screenPos.y);
                    }

                    // Lastly we will start the conversation that is supposed to start after we pick up the item
                    // This will happen regardless of if we are set to disappear or not
                    if (!string.IsNullOrEmpty(m_LuaExecuteOnPickup))
                    {
                        Lua.Run(m_LuaExecuteOnPickup);
                    }
                    if (!string.IsNullOrEmpty(m_StartConversationOnPickup))
                    {
                        DialogueManager.StartConversation(m_StartConversationOnPickup);
                    }
                }
                else
                {
                    // The interact sound plays only on clicks that gave no item.
                    if (m_IsCurrentlyInteractable)
                    {
                        SCAudioMgr.Inst.PlaySoundByName(m_InteractSound);
                    }
                }
            

            break;
        }
    }

	void OnMoveTweenComplete()
	{
		gameObject.SetActive (false);
	}
}
