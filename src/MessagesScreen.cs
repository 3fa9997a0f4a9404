using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PixelCrushers.DialogueSystem;

/// <summary>
/// Text-message screen: a list of threads that switches to one conversation built from localized
/// strings.
/// </summary>
public class MessagesScreen : PhoneScreenBase
{
    [SerializeField]
    private ContactListScreen m_ContactListPrefab;

    [SerializeField]
    private Transform m_BioPanel;

    [SerializeField]
    private TextMeshProUGUI m_NameField;
    [SerializeField]
    private Button m_BackToContacts;

    [SerializeField]
    private GameObject m_Content;

    [SerializeField]
    private SingleTxtMsg m_TextToPrefab;
    [SerializeField]
    private SingleTxtMsg m_TextFromPrefab;

    [SerializeField]
    private ScrollRect m_ScrollRect; // So we scroll back to the top of the text when opening a new conversat

    ContactListScreen m_ContactList;

    /// <summary>
    /// Static, so the screen-open event is logged once per run.
    /// </summary>
    static bool m_HasLoggedEventThisSession = false;

    void Start()
    {
        if(m_ContactList == null)
        {
            m_ContactList = GameObject.Instantiate(m_ContactListPrefab, transform);
            m_ContactList.InitButtons(true);
            m_ContactList.onContactButtonClicked += HandleContactClicked;
        }

        m_BioPanel.gameObject.SetActive(false);
        m_ContactList.gameObject.SetActive(true);
        m_BackToContacts.gameObject.SetActive(false);
    }

    public override void ShowScreen()
    {
        base.ShowScreen();

        if(!m_HasLoggedEventThisSession)
        {
            m_HasLoggedEventThisSession = true;
            SCGameMgr.Inst.LogAnalyticsEvent("OpenedTextMessagesScreen", "");
        }
    }

    private Actor GetActorByName(string CodeName)
    {
        int actorCount = DialogueManager.DatabaseManager.MasterDatabase.actors.Count;

        for (int i=0; i< actorCount; ++i)
        {
            if(DialogueManager.DatabaseManager.MasterDatabase.actors[i].Name == CodeName)
            {
                return DialogueManager.DatabaseManager.MasterDatabase.actors[i];
            }
        }

        return null;
    }

    /// <summary>
    /// actorIndex is ignored; messages are found only by the actor's code name.
    /// </summary>
    public void HandleContactClicked(string actorName, int actorIndex)
    {
        m_ScrollRect.verticalNormalizedPosition = 1;

        // Cleanup
        foreach (Transform child in m_Content.transform)
        {
            // Destroy takes effect at end of frame, so old bubbles stay in the hierarchy for the
            // rest of this call.
            GameObject.Destroy(child.gameObject);
        }

        // Database actor 0 is treated as the player; their messages go on the right.
        Actor Gabriel = DialogueManager.DatabaseManager.MasterDatabase.actors[0];

        // Find number of texts
        // HACK: just use hardcoded upper limit for text messages max. Finding them takes too long
        int maxAttempts = 20;
        int numTexts = maxAttempts;

        // Reads TextMsg_<name>_1, _2, ... until the lookup returns the key itself, meaning it is
        // missing.
        for (int i = 0; i < maxAttempts; ++i)
        {
            string localizationKey = "TextMsg_" + actorName + "_" + (i+1);

            if(SCGameMgr.GetLocalizedText(localizationKey) == localizationKey)
            {
                numTexts = i;
                break;
            }
        }
        
        for(int i=0; i< numTexts; ++i)
        {
            string txtMsg = SCGameMgr.GetLocalizedText("TextMsg_" + actorName + "_" + (i+1));

            // Each message is "time/sender/text"; a '/' inside the text stays in the third part,
            // and entries with fewer than three parts are skipped.
            string[] tokens = txtMsg.Split(new char[] { '/' }, 3);

            if (tokens.Length >= 3)
            {
                // Hax, instantiate a new prefab with a different image, text field
                SingleTxtMsg TxtScreen = null;

                if (tokens[1] == Gabriel.Name)
                {
                    // Print on the right, from gabriel
                    TxtScreen = GameObject.Instantiate(m_TextFromPrefab, m_Content.transform, false);

                    TxtScreen.m_Pic.sprite = Gabriel.spritePortrait;
                }
                else
                {
                    // print on the left , to gabriel
                    Actor actor = GetActorByName(tokens[1]);

                    TxtScreen = GameObject.Instantiate(m_TextToPrefab, m_Content.transform, false);
                    // Throws if the sender name matches no actor.
                    TxtScreen.m_Pic.sprite = actor.spritePortrait;
                }

                TxtScreen.m_MessageField.text = tokens[2];
                TxtScreen.m_TimeField.text = tokens[0];
                TxtScreen.m_NameField.text = tokens[1];
            }
        }
        
        m_NameField.text = actorName;
        

        m_ContactList.gameObject.SetActive(false);
        m_BioPanel.gameObject.SetActive(true);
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
}
