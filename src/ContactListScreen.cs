/*
 * Builds a scrolling list of contact buttons from the dialogue database's actors, in one of two
 * modes chosen by InitButtons' flag. In text-message mode it adds a group entry first, then lists
 * actors whose NumTextMessages is non-zero, ordered by that count. Otherwise it lists actors whose
 * ShowBioInfo is true, sorted by code name, with a letter divider before each new initial. Every
 * button is made by InitButtonInternal, which stores it and sends clicks to
 * onContactButtonClicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PixelCrushers.DialogueSystem;


public class ContactListScreen : MonoBehaviour
{
    [SerializeField]
    private Button m_ContactButtonPrefab;
    [SerializeField]
    private GameObject m_ContacAlphaLinePrefab;
    
    /// <summary>
    /// Stays null until InitButtons first runs, and once set it stops later calls from building the
    /// list again.
    /// </summary>
    List<Button> m_Buttons;

    [SerializeField]
    private Transform m_ContentArea;
    [SerializeField]
    private TextMeshProUGUI m_TitleText;

    public delegate void OnContactButtonClickedDelegate(string actorName, int actorIndex);

    /// <summary>
    /// Subscribers get the actor's code name and the index given to InitButtonInternal. That index
    /// is the position in the sorted list, or -1 for the group entry, not a database index.
    /// </summary>
    public OnContactButtonClickedDelegate onContactButtonClicked;

    /// <summary>
    /// Buttons are parented in call order, so the call order sets the on-screen order. Without a
    /// text child the button is still stored, but it gets no label and no click handler.
    /// </summary>
    void InitButtonInternal(bool OnlyShowTxtMessages, string DisplayName, string CodeName, int index)
    {
        Button button = GameObject.Instantiate(m_ContactButtonPrefab, m_ContentArea.transform);
        
        TextMeshProUGUI text = button.GetComponentInChildren<TextMeshProUGUI>();

        m_Buttons.Add(button);

        if (text)
        {
            text.text = DisplayName;

            // The click lambda captures this and clears it, so only the first click writes the
            // read state. In text-message mode it stays false.
            bool isUnread = false;
            ContactButton notificationWrapper = button.GetComponent<ContactButton>();
            if (!OnlyShowTxtMessages)
            {
                isUnread = DialogueLua.GetQuestField("QuestAlibi" + CodeName, "NotificationState").asInt == 1;
                notificationWrapper.m_HUDNotificationPip.SetActive(isUnread);
            }

            // Clicks
            button.onClick.AddListener( () =>
            {
                if (onContactButtonClicked != null)
                {
                    // Mark as read if this is their alibi
                    if (isUnread)
                    {
                        // 2 marks the alibi as read, so it drops out of the unread counts, which
                        // count only value 1.
                        DialogueLua.SetQuestField("QuestAlibi" + CodeName, "NotificationState", 2);
                        notificationWrapper.m_HUDNotificationPip.SetActive(false);
                        isUnread = false;
                    }

                    onContactButtonClicked(CodeName, index);
                }
            });
        }
        
    }

    public void InitButtons(bool OnlyShowTxtMessages = false)
    {
        // Only the first call builds the list; later calls, even with a different flag, do
        // nothing.
        if(m_Buttons == null)
        {
            m_Buttons = new List<Button>();

            // Manually add group at top
            if (OnlyShowTxtMessages)
            {
                InitButtonInternal(OnlyShowTxtMessages, SCGameMgr.GetLocalizedText("TextMsg_Group_Btn"), "Group", -1);
                m_TitleText.text = SCGameMgr.GetLocalizedText("Title_TextMsg");
            }
            else
            {
                m_TitleText.text = SCGameMgr.GetLocalizedText("Title_Contacts");
            }

            var dict = DialogueManager.DatabaseManager.MasterDatabase.actors;

            // Sort before displaying
            List<Actor> SortedActorList = new List<Actor>();

            for (int i = 0; i < dict.Count; ++i)
            {
                // Only show people you can contact
                if(OnlyShowTxtMessages == true)
                {
                    // Hide 0 txt people in txt message
                    Lua.Result numTxtStatus = DialogueLua.GetActorField(dict[i].Name, "NumTextMessages");

                    if(numTxtStatus.asInt != 0)
                    {
                        SortedActorList.Add(dict[i]);
                    }
                }
                else
                {
                    Lua.Result bioStatus = DialogueLua.GetActorField(dict[i].Name, "ShowBioInfo");

                    if (bioStatus.asBool)
                    {
                        SortedActorList.Add(dict[i]);
                    }
                }

            }          

            if(OnlyShowTxtMessages)
            {
                // Sort by amount of textMsgs
                SortedActorList.Sort((Actor a, Actor b) =>
                {
                    Lua.Result textMsgNumA = DialogueLua.GetActorField(a.Name, "NumTextMessages");

                    Lua.Result textMsgNumB = DialogueLua.GetActorField(b.Name, "NumTextMessages");
                    return textMsgNumA.asInt.CompareTo(textMsgNumB.asInt);
                });

                // Init buttons
                for (int i = 0; i < SortedActorList.Count; ++i)
                {
                    InitButtonInternal(OnlyShowTxtMessages, SortedActorList[i].LocalizedName, SortedActorList[i].Name, i);
                }
            }
            else
            {
                // Sort in alphabetical order, so we can show the letter dividers
                char curChar = '-';

                // Sorts by code name while the labels show localized names. For example, Amy, Ann,
                // Bob gives an "A" divider before Amy and a "B" divider before Bob.
                SortedActorList.Sort((Actor a, Actor b) =>
                {
                    return a.Name.CompareTo(b.Name);
                });               

                for (int i = 0; i < SortedActorList.Count; ++i)
                {
                    char initial = SortedActorList[i].Name[0];

                    if(initial != curChar)
                    {
                        GameObject go = GameObject.Instantiate(m_ContacAlphaLinePrefab, m_ContentArea.transform);
                        go.GetComponent<ContactHeaderSpacer>().m_LetterLabel.text = initial.ToString();

                        curChar = initial;
                    }

                    InitButtonInternal(OnlyShowTxtMessages, SortedActorList[i].LocalizedName, SortedActorList[i].Name, i);
                }
            }
        }
    }
}
