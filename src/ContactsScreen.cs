/*
 * Phone screen that shows a contact list and, when a contact is picked, a bio panel with portrait,
 * localized bio and alibi. Init must run before Start. Init creates the ContactListScreen once,
 * builds it in contacts mode and subscribes HandleContactClicked, and Start relies on that list to
 * set the first visible panel. Back first returns from a bio to the list, and only then closes the
 * screen. Opening a bio recounts unread alibis and refreshes the HUD.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PixelCrushers.DialogueSystem;


public class ContactsScreen : PhoneScreenBase
{
    [SerializeField]
    private ContactListScreen m_ContactListPrefab;

    ContactListScreen m_ContactList;

    [SerializeField]
    private Transform m_BioPanel;

    [SerializeField]
    private Image m_Pic;

    [SerializeField]
    private TextMeshProUGUI m_NameField;
    [SerializeField]
    private TextMeshProUGUI m_BioField;
    [SerializeField]
    private TextMeshProUGUI m_ProfileField;
    [SerializeField]
    private Button m_BackToContacts;
        
    [SerializeField]
    private ScrollRect m_BioScroll; // So we scroll back to the top of the text when opening a bio
    
    [SerializeField]
    public GameObject m_HUDNotificationPip;
    [SerializeField]
    public TMP_Text m_HUDLblNumNotifications;
    

    void Start()
    {
        m_BioPanel.gameObject.SetActive(false);
        m_ContactList.gameObject.SetActive(true);
        m_BackToContacts.gameObject.SetActive(false);
    }

    /// <summary>
    /// The incoming index is a position in the sorted list, so it is replaced by the database index
    /// of the actor whose name matches. If no name matches, the incoming value is used.
    /// </summary>
    public void HandleContactClicked(string actorName, int actorIndex)
    {
        var dict = DialogueManager.DatabaseManager.MasterDatabase.actors;

        // Get correct actor index
        for (int i = 0; i < dict.Count; ++i)
        {
            if (dict[i].Name == actorName)
            {
                actorIndex = i;
                break;
            }
        }

        Actor actor = DialogueManager.DatabaseManager.MasterDatabase.actors[actorIndex];

        string bio = SCGameMgr.GetLocalizedText("Bio_" + actorName);

        // 1 is the top of the scroll range, so each bio opens at its first line.
        m_BioScroll.verticalNormalizedPosition = 1;
        m_NameField.text = actorName;
        m_BioField.text = bio;
        m_Pic.sprite = actor.spritePortrait;
       
        // Show alibi when found
        QuestState state = QuestLog.GetQuestState("QuestAlibi" + actorName);
        // This placeholder stays until the alibi quest reaches Success.
        string alibi = "?????";

        if(state == QuestState.Success)
        {
            alibi = SCGameMgr.GetLocalizedText("Quest_Alibi" + actorName);
        }

        m_ProfileField.text = "Alibi:\n\n" + alibi;

        m_ContactList.gameObject.SetActive(false);
        m_BioPanel.gameObject.SetActive(true);

        // ContactListScreen marks the alibi read before calling this handler, so the recount
        // already includes that change.
        UpdateNotificationPips();
    }

    public override void Init()
    {
        base.Init();

        if(m_ContactList == null)
        {
            m_ContactList = GameObject.Instantiate(m_ContactListPrefab, transform);
            m_ContactList.InitButtons();
            m_ContactList.onContactButtonClicked += HandleContactClicked;
        }

        UpdateNotificationPips();
    }

    public override void OnBackClicked()
    {
        // Show contact list 1st, then close when back is clicked
        if (m_BioPanel.gameObject.activeInHierarchy)
        {
            m_ContactList.gameObject.SetActive(true);
            m_BioPanel.gameObject.SetActive(false);
        }
        else
        {
            base.OnBackClicked();
        }
    }

    /// <summary>
    /// Counts successful quests whose name contains "Alibi" and whose NotificationState is 1. For
    /// example, two solved alibis with one already opened give 1. At zero the pip hides, but the
    /// label still reads "0".
    /// </summary>
    void UpdateNotificationPips()
    {
        int numNotifs = 0;

        // Count completed alibi quests whose notification is still unread
        string[] successQuestNames = QuestLog.GetAllQuests(QuestState.Success);
        for(int i=0; i<successQuestNames.Length; ++i)
        {
            if (successQuestNames[i].Contains("Alibi"))
            {
                // Check notif shown stat
                var notifStatus = DialogueLua.GetQuestField(successQuestNames[i], "NotificationState");

                if (notifStatus.asInt == 1)
                {
                    numNotifs++;
                }
            }
        }

        m_HUDNotificationPip.SetActive(numNotifs > 0);
        m_HUDLblNumNotifications.text = numNotifs.ToString();

        // Keeps the HUD badge, which counts active and successful quests, in step with this
        // screen.
        RoomManager.Inst.GetHUD().UpdateNotificationPips();
    }
}
