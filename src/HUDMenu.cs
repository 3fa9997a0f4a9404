/*
 * HUD that opens the options, phone and inventory menus as new prefab instances, plays the map
 * travel animation and keeps the notification badge up to date. The quest callbacks set
 * NotificationState to 1 (unread). UpdateNotificationPips counts those flags across active and
 * successful quests, and screens call it again after marking items read.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using PixelCrushers.DialogueSystem;

public class HUDMenu : MonoBehaviour
{
    [SerializeField]
    private GameObject m_OptionsMenuPrefab;

    [SerializeField]
    private GameObject m_PhoneMenuPrefab;
    [SerializeField]
    private GameObject m_InventoryMenuPrefab;

    // This is the label of the room name we are in. The room label changes when we are changing rooms.
    public TMP_Text m_LblYouArHereRoom;

    [SerializeField]
    public GameObject m_HUDNotificationPip;
    [SerializeField]
    public TMP_Text m_NumNotifications;

    [SerializeField]
    MapPins m_TravelByMapPrefab;


    // Start is called before the first frame update
    public void Start()
    {
        UpdateNotificationPips();
    }

    /// <summary>
    /// The map is parented to the room container, and MapPins destroys it when the animation ends.
    /// </summary>
    public void TravelByMap(int oldRoomIndex, int newRoomIndex)
    {
        MapPins map = GameObject.Instantiate(m_TravelByMapPrefab, RoomManager.Inst.GetRoomContainer());
        map.ChangeRoomAnim(oldRoomIndex, newRoomIndex);
    }


    /// <summary>
    /// No parent is passed, and each click creates another instance.
    /// </summary>
    public void OnOptionsClicked()
    {
        GameObject.Instantiate(m_OptionsMenuPrefab);
    }

    public void OnPhoneButtonClicked()
    {
        GameObject.Instantiate(m_PhoneMenuPrefab);
    }

    public void OnInventoryClicked()
    {
        GameObject.Instantiate(m_InventoryMenuPrefab);
    }

    public void OnQuestJustActivated(string questName)
    {
        // A quest with an empty or missing description is never flagged, so it never adds to the
        // badge.
        if (!string.IsNullOrEmpty(QuestLog.GetQuestDescription(questName)))
        {
            DialogueLua.SetQuestField(questName, "NotificationState", 1);
        }
    }

    public void OnQuestCompleted(string questName)
    {
        // Only successful alibi quests are flagged on completion; other quests keep their state.
        if (QuestLog.GetQuestState(questName) == QuestState.Success && questName.Contains("Alibi"))
        {
            DialogueLua.SetQuestField(questName, "NotificationState", 1);
        }
    }

    public void UpdateNotificationPips()
    {
        // Count active and completed quests whose notification is still unread
        string[] activeQuestNames = QuestLog.GetAllQuests(QuestState.Active | QuestState.Success);
        int numNotifs = 0;

        foreach(string name in activeQuestNames)
        {
            // Check notif shown stat
            var notifStatus = DialogueLua.GetQuestField(name, "NotificationState");

            if (notifStatus.asInt == 1)
            {
                numNotifs++;
            }
        }

        m_HUDNotificationPip.SetActive(numNotifs > 0);
        m_NumNotifications.text = numNotifs.ToString();
    }
}
