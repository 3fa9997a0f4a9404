using UnityEngine;
using UnityEngine.UI;
using PixelCrushers.DialogueSystem;
using System;
using System.Collections.Generic;
using TMPro;

public class NotesScreen : PhoneScreenBase
{
    [SerializeField]
    private TextMeshProUGUI m_Title = null;

    [SerializeField]
    private TextMeshProUGUI m_Label = null;

    [SerializeField]
    private GameObject m_HUDNotificationPip = null;
    
    [SerializeField]
    private TMP_Text m_HUDLblNumNotifications = null;
    
    [SerializeField]
    private ScrollRect m_ScrollRect = null;
    private bool m_ForceScrollToBottom = true;

    private class QuestPair
    {
        public string questName = "";
        public Int64 dateAdded = 0;
    }

    public override void Init()
    {
        m_Title.text = SCGameMgr.GetLocalizedText("PhoneNotes_Title");

        List<QuestPair> sortedNotes = new List<QuestPair>();
        string[] allQuests = QuestLog.GetAllQuests(QuestState.Active | QuestState.Success);

        foreach (var questEntry in allQuests)
        {
            QuestPair newPair = new QuestPair();
            newPair.dateAdded = DialogueLua.GetQuestField(questEntry, "TimesCompleted").asInt;
            newPair.questName = questEntry;
            sortedNotes.Add(newPair);
        }

        sortedNotes.Sort((x,y) => { return x.dateAdded.CompareTo(y.dateAdded); }); 
        int numNewNotes = 0;
        string fullString = "";



        foreach (var questEntry in sortedNotes)
        {
            string description = QuestLog.GetQuestDescription(questEntry.questName);

            if (!string.IsNullOrWhiteSpace(description))
            {
                fullString += SCGameMgr.GetLocalizedText(description) + "\n\n";
#if UNITY_EDITOR
                fullString += "Notification State: " + DialogueLua.GetQuestField(questEntry.questName, "NotificationState").asInt + "\n";
#endif
                if (DialogueLua.GetQuestField(questEntry.questName, "NotificationState").asInt == 1)
                {
                    ++numNewNotes;
                }
            }
#if UNITY_EDITOR
            else
            {
                fullString += "NO DESCR:" + questEntry.questName+"\n";
            }
#endif
        }

        m_HUDNotificationPip.SetActive(numNewNotes > 0);
        m_HUDLblNumNotifications.text = numNewNotes.ToString();
        m_Label.text = fullString;
    }

    public override void ShowScreen()
    {
        base.ShowScreen();

        string[] allQuests = QuestLog.GetAllQuests(QuestState.Active | QuestState.Success);

        for (int i = 0; i < allQuests.Length; ++i)
        {
            if (!string.IsNullOrEmpty(QuestLog.GetQuestDescription(allQuests[i])))
            {
                if (DialogueLua.GetQuestField(allQuests[i], "NotificationState").asInt == 1)
                {
                    DialogueLua.SetQuestField(allQuests[i], "NotificationState", 2);
                }
            }
        }

        m_HUDNotificationPip.SetActive(false);

        RoomManager.Inst.GetHUD().UpdateNotificationPips();

        if (m_ForceScrollToBottom)
        {
            m_ScrollRect.verticalNormalizedPosition = 0;
            m_ForceScrollToBottom = false;
        }
    }
}
