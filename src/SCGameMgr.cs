/*
 * Acts as the single game-wide manager. The first instance to run Start stores itself in the
 * static Inst, exposes many of its methods to Dialogue System Lua scripts and hooks the
 * conversation-end event. Each frame outside the title screen it compares every quest's state with
 * the state seen on the previous frame. On a change it counts quests leaving Unassigned, fires the
 * reptile and alibi achievements and tells the HUD about activations and completions. Inventory
 * items are quests with a true SCItem field: StartGame wipes or loads slot 0, moves to the saved
 * room, gives starting items on a first run, then builds the item list over several frames. Most
 * other methods forward to RoomManager, the audio and Steam managers, or analytics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;
using PixelCrushers;
using UnityEngine.Analytics;

/// <summary>
/// Main game manager class. Most stuff gets forwarded here.
/// </summary>
public class SCGameMgr : MonoBehaviour
{
    /// <summary>
    /// Dialogue System variable holding the room index that StartGame opens on.
    /// </summary>
    public const string KEY_INT_ROOM_INDEX = "CurrRoomIndex";
    /// <summary>
    /// Dialogue System boolean that StartGame sets, so the intro conversation and starting items
    /// are given only while it is false.
    /// </summary>
    public const string KEY_BOOL_SEEN_INTRO = "SeenIntro";

    /// <summary>
    /// Stays null until the first manager runs Start, so other classes must not reach it before
    /// then.
    /// </summary>
    public static SCGameMgr Inst = null;

    public Material s_HoverMaterial;

    // Should only change at parental creation time.
    [SerializeField]
    private TitleMenu m_TitleScreen;
    [SerializeField]
    private SCModalDialog m_ModalDialogPrefab;


    /// <summary>
    /// Rebuilt by LoadItems with one entry per SCItem quest, in the order the quest log returns
    /// them.
    /// </summary>
    List<ItemInfo> m_Items = new List<ItemInfo>();
    /// <summary>
    /// Previous-frame state per quest name; Update diffs against it and Load reseeds it after
    /// restoring a save.
    /// </summary>
    Dictionary<string, QuestState> m_LastFrameQuestStates = new Dictionary<string, QuestState>();

    void Start()
    {
        if (Inst == null)
        {
            Inst = this;
        }
        else
        {
            // A second manager returns here, so it neither registers Lua functions nor subscribes
            // to dialogue events.
            Debug.Log("Should only be one Game Manager");
            return;
        }

        // Each lambda only supplies a MethodInfo and its sample arguments are never evaluated; Lua
        // calls by that name run the method on this instance.
        Lua.RegisterFunction("GetNumQuestsInState", this, SymbolExtensions.GetMethodInfo(() => GetNumQuestsInState("", "active")));
        Lua.RegisterFunction("ShowTitleScreen", this, SymbolExtensions.GetMethodInfo(() => ShowTitleScreen()));
        Lua.RegisterFunction("ShowEndingScreen", this, SymbolExtensions.GetMethodInfo(() => ShowEndingScreen()));
        Lua.RegisterFunction("ChangeRoom", this, SymbolExtensions.GetMethodInfo(() => ChangeRoom("RoomMainHall")));
        Lua.RegisterFunction("ReEvaluateItemsInActiveRoom", this, SymbolExtensions.GetMethodInfo(() => ReEvaluateItemsInActiveRoom()));
        Lua.RegisterFunction("SetRoomArrowVisibility", this, SymbolExtensions.GetMethodInfo(() => SetRoomArrowVisibility(false)));
        Lua.RegisterFunction("PlayEndingAnim", this, SymbolExtensions.GetMethodInfo(() => PlayEndingAnim()));
        Lua.RegisterFunction("ForceStartConversation", this, SymbolExtensions.GetMethodInfo(() => ForceStartConversation("PostDreamComputerCheck", 0.0f)));
        Lua.RegisterFunction("FloatItemIconToHUD", this, SymbolExtensions.GetMethodInfo(() => FloatItemIconToHUD("ItemConcaveMirror")));
        Lua.RegisterFunction("PlaySoundByName", this, SymbolExtensions.GetMethodInfo(() => PlaySoundByName("click")));
        Lua.RegisterFunction("SetGossipState", this, SymbolExtensions.GetMethodInfo(() => SetGossipState("ActorName", 1.0f)));
        Lua.RegisterFunction("LogAnalyticsEvent", this, SymbolExtensions.GetMethodInfo(() => LogAnalyticsEvent("SomeEventName", "SomeParam")));
        Lua.RegisterFunction("LogAchievementEvent", this, SymbolExtensions.GetMethodInfo(() => LogAchievementEvent("Achievement")));
        Lua.RegisterFunction("CheckCatAchievementEvent", this, SymbolExtensions.GetMethodInfo(() => CheckCatAchievementEvent()));

        DialogueManager.instance.conversationEnded += OnConversationEnd;
        DialogueManager.instance.receivedUpdateTracker += OnQuestTrackerUpdated;
    }


    void Update()
    {
        // Tracking pauses while the title menu is shown, so changes made meanwhile surface as one
        // diff on the first frame after it closes.
        if (m_TitleScreen.isActiveAndEnabled)
        {
            return;
        }

        // Keep track of quest states that just went to "active" for the "NEW" banner in the Item list
        string[] QuestList = PixelCrushers.DialogueSystem.QuestLog.GetAllQuests(QuestState.Unassigned | QuestState.Active | QuestState.Success);
        foreach (string qName in QuestList)
        {
            QuestState state = PixelCrushers.DialogueSystem.QuestLog.GetQuestState(qName);
            if (!m_LastFrameQuestStates.ContainsKey(qName))
            {
                // A quest seen for the first time is only recorded; nothing fires for it until its
                // state differs on a later frame.
                m_LastFrameQuestStates.Add(qName, state);
            }
            else
            {
                if (state != m_LastFrameQuestStates[qName])
                {
                    // Leaving Unassigned counts as starting a quest: with NumQuestStarted at 4,
                    // both the quest's TimesCompleted field and NumQuestStarted become 5, so each
                    // quest stores its start order.
                    if (m_LastFrameQuestStates[qName] == QuestState.Unassigned)
                    {
                        int questCount = GetVarInt("NumQuestStarted");
                        ++questCount;
                        DialogueLua.SetQuestField(qName, "TimesCompleted", questCount);// don't actually need this to do something until Trophy modal window.
                        SetVar("NumQuestStarted", questCount);
                    }

                    // Check for any Achievement-type things
                    if (state == QuestState.Active && qName.StartsWith("ItemReptile") && GetNumQuestsInState("ItemReptile1,ItemReptile2,ItemReptile3,ItemReptile4,ItemReptile5,ItemReptile6,ItemReptile7,ItemReptile8", "active") >= 8)
                    {
                        LogAchievementEvent("FoundAllReptiles");
                    }

                    // Checked when an alibi quest reaches success, and it needs all eleven listed
                    // alibi quests in success.
                    if (state == QuestState.Success && qName.StartsWith("QuestAlibi") && GetNumQuestsInState("QuestAlibiSilvia,QuestAlibiScott,QuestAlibiKaeldra,QuestAlibiJaeden,QuestAlibiJane,QuestAlibiAl,QuestAlibiLiu,QuestAlibiVera,QuestAlibiWiley,QuestAlibiVirus,QuestAlibiMainframe", "success") == 11)
                    {
                        LogAchievementEvent("FoundAllAlibis");
                    }

                    // With no HUD the notifications are skipped, yet the stored state is still
                    // updated below, so that change is never reported later.
                    if (RoomManager.Inst.GetHUD())
                    {
                        if (state == QuestState.Active)
                        {
                            RoomManager.Inst.GetHUD().OnQuestJustActivated(qName);
                        }
                        if (state == QuestState.Success)
                        {
                            RoomManager.Inst.GetHUD().OnQuestCompleted(qName);
                        }
                    }


                    // Storing the new state last makes each transition fire once.
                    m_LastFrameQuestStates[qName] = state;
                }
            }
        }
    }


    ////////////////////////////////////////
    /// Dialog event forwards
    ////////////////////////////////////////
    public virtual void OnConversationEnd(Transform actor)
    {
        // Both managers are checked because a conversation can end while no room or HUD exists.
        if (RoomManager.Inst && RoomManager.Inst.GetHUD())
        {
            RoomManager.Inst.GetHUD().UpdateNotificationPips();
        }

        // Clear out dynamic portrait if set.
        DialogueManager.SetPortrait("Silvia", null);
    }

    public void OnQuestTrackerUpdated()
    {
    }

    /// <summary>
    /// These wrappers read and write the same Lua variables that dialogue conditions and scripts
    /// use.
    /// </summary>
    public bool GetVarBool(string key)
    {
        return DialogueLua.GetVariable(key).AsBool;
    }

    public int GetVarInt(string key)
    {
        return DialogueLua.GetVariable(key).AsInt;
    }

    public void SetVar(string key, object val)
    {
        DialogueLua.SetVariable(key, val);
    }

    // Returns the number of quests that are both in questState, and is in the specified (comma separated) quest list
    public int GetNumQuestsInState(string commaSeparateQuestList, string questState)
    {
        // Names are matched as split, with no trimming, and states are compared
        // case-insensitively: with "ItemReptile1,ItemReptile2" and "active", one active quest
        // gives 1.
        string[] questList = commaSeparateQuestList.Split(',');
        int numInState = 0;
        foreach (var tmpQuestName in questList)
        {
            if (string.Compare(QuestLog.GetQuestState(tmpQuestName).ToString(), questState, true) == 0)
            {
                ++numInState;
            }
        }
        return numInState;
    }

    public void ShowTitleScreen()
    {
        // Showing the title menu also pauses Update's quest tracking, and the empty room name
        // clears the current room.
        m_TitleScreen.gameObject.SetActive(true);
        m_TitleScreen.OnShowCredits(false);
        ChangeRoom("");
    }

    public void ShowEndingScreen()
    {
        RoomManager.Inst.ShowEndingScreen();
    }

    // change rooms and update background to indicated new room, or clear current room if roomName == ""
    public void ChangeRoom(string roomName)
    {
        RoomManager.Inst.ChangeRoom(roomName, false);
    }

    public void ReEvaluateItemsInActiveRoom()
    {
        RoomManager.Inst.ReEvaluateItemsInActiveRoom();
    }

    public void SetRoomArrowVisibility(bool showStatus)
    {
        RoomManager.Inst.SetRoomArrowVisibility(showStatus);
    }

    // Start the ending animation of the backyard sprite, which will call ShowEndingScreen when done
    public void PlayEndingAnim()
    {
        RoomManager.Inst.PlayEndingAnim();
    }

    // Forcibly stop current conversation, then start new one.
    public void ForceStartConversation(string conversationKey, float withDelay = 0.0f)
    {
        // Stopping first lets the new conversation replace the current one. The delayed path
        // re-enters with no delay, so it also stops any conversation that started during the wait.
        DialogueManager.StopConversation();
        if (withDelay <= 0.0f)
        {
            DialogueManager.StartConversation(conversationKey);
        }
        else
        {
            StartCoroutine(DelayedConversation(conversationKey, withDelay));
        }
    }

    private IEnumerator DelayedConversation(string conversationKey, float withDelay)
    {
        yield return new WaitForSeconds(withDelay);
        ForceStartConversation(conversationKey);
    }

    public void FloatItemIconToHUD(string ItemName)
    {
        RoomManager.Inst.FloatItemIconToHUD(ItemName, 100.0f, 200.0f);
    }

    public void PlaySoundByName(string SoundName)
    {
        SCAudioMgr.Inst.PlaySoundByName(SoundName);
    }

    public void SetGossipState(string ActorName, float FState = 1.0f)
    {
        int GossipState = 0;
        // The state is written only when the variable is missing or below 1, so a state already at
        // 1 or above is never overwritten.
        if (DialogueLua.DoesVariableExist(ActorName + "GossipState"))
        {
            GossipState = DialogueLua.GetVariable(ActorName + "GossipState").asInt;
        }
        if (GossipState < 1)
        {
            DialogueLua.SetVariable(ActorName + "GossipState", FState);
            // Resets the SimStatus of one fixed dialogue entry to Untouched each time the gossip
            // state is set.
            Lua.Run("Conversation[3].Dialog[49].SimStatus = \"Untouched\"");
        }
    }

    // Using the Unity Analytics system
    public void LogAnalyticsEvent(string SomeEventName, string SomeParam = "")
    {
        // Parameter forms: empty logs no data, "time_elapsed" logs seconds since level load, and
        // "key,value" logs one pair. For example, "door,open" logs {door: "open"} and ignores any
        // fields after the second. Any other text is logged under "Param".
        if (string.IsNullOrEmpty(SomeParam))
        {
            AnalyticsEvent.Custom(SomeEventName);
        }
        else if (SomeParam == "time_elapsed")
        {
            AnalyticsEvent.Custom(SomeEventName, new Dictionary<string, object>
            {
                { "time_elapsed", Time.timeSinceLevelLoad }
            });
        }
        else
        {
            string[] ParamPairs = SomeParam.Split(',');
            if (ParamPairs.Length >= 2)
            {
                AnalyticsEvent.Custom(SomeEventName, new Dictionary<string, object>
                {
                    { ParamPairs[0], ParamPairs[1] }
                });
                Debug.Log("Logging event params: " + ParamPairs[0] + "," + ParamPairs[1]);
            }
            else
            {
                AnalyticsEvent.Custom(SomeEventName, new Dictionary<string, object>
                {
                    { "Param", SomeParam }
                });
                Debug.Log("Logging single event param: " + SomeParam);
            }
        }
        Debug.Log("Logging event: " + SomeEventName);
    }

    public void LogAchievementEvent(string AchievementName)
    {
        // Every grant is also logged to analytics, even a repeat that the Steam manager ignores.
        LogAnalyticsEvent(AchievementName);
        SCSteamManager.Inst.GiveAchievement(AchievementName);
    }

    // If all the clickable cats have been clicked on, then give the Steam Achievement.
    public void CheckCatAchievementEvent()
    {
        bool bAllCatsClicked = true;
        // ClickCat1 through ClickCat5 must all be true; once one is false, && stops reading
        // further variables.
        for (int i = 1; i <= 5; ++i)
        {
            bAllCatsClicked = bAllCatsClicked && GetVarBool("ClickCat" + i);
        }
        if (bAllCatsClicked)
        {
            LogAchievementEvent("ClickedAllCats");
        }
    }

    public void StartGame(bool isNew = false)
    {
        // A new game deletes slot 0 and clears save data in memory; otherwise Load restores slot 0
        // only if it exists.
        if (isNew)
        {
            SaveSystem.DeleteSavedGameInSlot(0);
            SaveSystem.ClearSavedGameData();
        }
        else
        {
            Load();
        }

        // Read where player stopped last. Display that room
        int idx = GetVarInt(KEY_INT_ROOM_INDEX);
        RoomManager.Inst.ChangeRoom(idx);

        // First time running this thing is a "Brand New Game". Always start the intro music and conversation there.
        if (!GetVarBool(KEY_BOOL_SEEN_INTRO))
        {
            // The flag is set before the intro starts, so a save made during the intro will not
            // replay it.
            SetVar(KEY_BOOL_SEEN_INTRO, true);
            DialogueManager.StartConversation("SilviaIntro");
            AddItem("ItemStartFBIID", false);
            AddItem("ItemStartSnack", false);
            AddItem("ItemStartHandSanitizer", false);
        }

        // The item list is built last, after starting items have become active quests.
        StartCoroutine(LoadItems());
    }

    IEnumerator LoadItems()
    {
        // Waits one frame before touching the HUD, then yields after each added item. The list
        // therefore fills over several frames, and GetAllItems can return it partly built
        // meanwhile.
        yield return 0;
        // Update notification icon
        RoomManager.Inst.GetHUD().UpdateNotificationPips();
        m_Items.Clear();

        // Load all the unassigned and active items
        string[] questNames = QuestLog.GetAllQuests(QuestState.Unassigned | QuestState.Active);
        for (int i = 0; i < questNames.Length; ++i)
        {
            // Only quests with a true SCItem field become items. Each texture is loaded from
            // UI/Items/ plus the quest name and turned into a full-size sprite with a bottom-left
            // pivot.
            if (DialogueLua.GetQuestField(questNames[i], "SCItem").asBool)
            {
                ItemInfo info = new ItemInfo();
                info.keyName = questNames[i];
                string imageName = "UI/Items/" + info.keyName;
                if (!string.IsNullOrEmpty(imageName))
                {
                    Texture2D tmp = DialogueManager.LoadAsset(imageName) as Texture2D;
                    if (tmp)
                    {
                        info.img = Sprite.Create(tmp, new Rect(0, 0, tmp.width, tmp.height), Vector2.zero);
                    }
                    else
                    {
                        // A missing texture still adds the item, with no image.
                        Debug.Log("Failed to load texture: " + imageName);
                    }
                }

                m_Items.Add(info);
                yield return 0;
            }
        }
    }

    public void Save()
    {
        SaveSystem.SaveToSlot(0);
    }

    public void Load()
    {
        // If there is an ongoing game...
        if (SaveSystem.HasSavedGameInSlot(0))
        {
            SaveSystem.saveCurrentScene = false;
            SaveSystem.LoadFromSlot(0);

            // Init
            string[] QuestList = PixelCrushers.DialogueSystem.QuestLog.GetAllQuests(QuestState.Unassigned | QuestState.Active | QuestState.Success);
            foreach (string qName in QuestList)
            {
                QuestState state = PixelCrushers.DialogueSystem.QuestLog.GetQuestState(qName);
                m_LastFrameQuestStates[qName] = state;
            }
        }
    }

    public void AddItem(string key, bool wantsSave = true)
    {
        // Owning an item means its quest is Active.
        if (PixelCrushers.DialogueSystem.QuestLog.GetQuestState(key) != QuestState.Active)
        {
            PixelCrushers.DialogueSystem.QuestLog.SetQuestState(key, QuestState.Active);
        }
    }

    public void RemoveItem(string key)
    {
        // Update then sees Active to Unassigned and stores the change without any HUD
        // notification.
        PixelCrushers.DialogueSystem.QuestLog.SetQuestState(key, QuestState.Unassigned);
    }

    public List<ItemInfo> GetAllItems()
    {
        // Returns the live list, not a copy, so callers see LoadItems clear and refill it.
        return m_Items;
    }

    public List<ItemInfo> GetAllOwnedItems()
    {
        List<ItemInfo> list = new List<ItemInfo>();
        for (int i = 0; i < m_Items.Count; ++i)
        {
            // Keeps only Active quests, dropping Unassigned items that LoadItems also listed.
            if (PixelCrushers.DialogueSystem.QuestLog.GetQuestState(m_Items[i].keyName) == QuestState.Active)
            {
                list.Add(m_Items[i]);
            }
        }
        return list;
    }


    // My own simple message for non-Dialogue System alerts.
    public void ShowMessage(string msgTag, bool isModal = true)
    {
        if (isModal)
        {
            Transform tmpRoomContainer = RoomManager.Inst.GetRoomContainer();
            // With no room container, a modal message is not shown at all.
            if (tmpRoomContainer)
            {
                // Re-use the same modal dialog that has already exists under this room container. Like inventory items backgrounds
                SCModalDialog dlg = tmpRoomContainer.gameObject.GetComponentInChildren<SCModalDialog>();
                if (dlg == null)
                {
                    // Parenting to the room container lets the next call find and reuse this
                    // dialog; an existing one is moved to last sibling so it draws above its
                    // siblings.
                    dlg = Instantiate<SCModalDialog>(m_ModalDialogPrefab, RoomManager.Inst.GetRoomContainer());
                }
                else
                {
                    dlg.transform.SetAsLastSibling();
                }

                // Show the same, but with the new text
                dlg.SetText(msgTag);
            }
        }
        else
        {
            // Non-modal messages go through the Dialogue System's alert display instead.
            DialogueManager.ShowAlert(msgTag);
        }
    }

    public static string GetLocalizedText(string tag)
    {
        // Looks the tag up in the Dialogue System's localized text.
        return DialogueManager.GetLocalizedText(tag);
    }
}
