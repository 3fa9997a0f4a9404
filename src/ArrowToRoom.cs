/*
 * Room-exit arrow: it shows the localized name of its target room and works out from quest states
 * whether that exit is locked. It runs this check in Start and again whenever
 * EvaluateLockConditions is called, and tints itself red when locked and white when open. A click
 * either changes room through RoomManager or shows the lock message with an error sound. Hovering
 * scales it to 1.2 and leaving puts it back to 1.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class ArrowToRoom : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler {

	[SerializeField]
	private string m_RoomNameToExitTo = "RoomHallway";
    [SerializeField]
    private TextMeshProUGUI m_TextField;

    [SerializeField]
    private Image m_ArrowImage;
    [SerializeField]
    private Image m_BackgroundImage;

    [SerializeField]
    private Sprite m_LockedArrow;
    [SerializeField]
    public Sprite m_UnLockedArrow;

    [SerializeField]
    public FLockedLogic[] m_LockedLogic;
    [SerializeField]
    private string m_LockedByQuest = "";
    [SerializeField]
    private string m_LockedErrorMessage = "";
    private bool m_IsUnlocked = true;

    public void Start()
    {
        m_TextField.SetText(SCGameMgr.GetLocalizedText(m_RoomNameToExitTo));
        EvaluateLockConditions();
    }
    /// <summary>
    /// A non-empty m_LockedByQuest takes precedence, and the m_LockedLogic array is then ignored.
    /// Either way, a quest keeps the exit locked for every state except Failure.
    /// </summary>
    public void EvaluateLockConditions()
    {
        bool LockIt = false; //assume this room is unlocked for now

        if (!string.IsNullOrEmpty(m_LockedByQuest))
        {
            QuestState questState = QuestLog.GetQuestState(m_LockedByQuest);
            LockIt = questState != QuestState.Failure;
        }
        else if (m_LockedLogic.Length > 0)
        {
            // The first entry whose quest is not in Failure locks the exit and writes its message
            // into m_LockedErrorMessage. For example, with entries A (Failure) and B (Active), the
            // exit locks and shows B's message.
            foreach (FLockedLogic lockedLogic in m_LockedLogic)
            {
                QuestState questState = QuestLog.GetQuestState(lockedLogic.LockedByQuest);

                if (questState != QuestState.Failure)
                {
                    LockIt = true;
                    m_LockedErrorMessage = lockedLogic.LockedErrorMessage;
                    break;
                }
            }
        }

        if (LockIt)
        {
            m_IsUnlocked = false;

            m_BackgroundImage.color = Color.red;
            m_ArrowImage.color = new Color(1, 0.2f, 0.2f);
        }
        else
        {
            m_IsUnlocked = true;
            m_BackgroundImage.color = Color.black;
            m_ArrowImage.color = Color.white;
        }

        // The cheat flag only flips m_IsUnlocked, so the red tint stays while clicks go through.
        if (SCGameMgr.Inst.GetVarBool("CheatIgnoreLockedRooms"))
        {
            //Development, cheat.
            m_IsUnlocked = true;
        }
    }
	
	public virtual void OnPointerDown(PointerEventData eventData)
	{
        if (m_IsUnlocked)
        {
            RoomManager.Inst.ChangeRoom(m_RoomNameToExitTo, true);
        }
        else
        {
            // An empty message makes a click on a locked arrow do nothing at all.
            if (!string.IsNullOrEmpty(m_LockedErrorMessage))
            {
                SCGameMgr.Inst.ShowMessage(m_LockedErrorMessage, true);
                SCAudioMgr.Inst.PlaySoundByName("error");
            }
        }
	}

	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		gameObject.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1f);
	}

	public virtual void OnPointerExit(PointerEventData eventData)
	{
		gameObject.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
	}
}
