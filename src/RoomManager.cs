/*
 * Swaps room prefabs in and out of a container and keeps a single HUD drawn above them. ChangeRoom
 * finds a room by its name tag, replaces the live room instance, records the index, stops
 * dialogue, plays the transition or entry sound, picks music, saves, and starts a one-time intro
 * conversation. The other public methods act on the live room that ChangeRoom set (m_CurrRoom), so
 * at least one successful ChangeRoom has to come before them. Start sets the static Inst to the
 * first instance that starts.
 */
using UnityEngine;
using System;
using PixelCrushers.DialogueSystem;
using UnityEngine.EventSystems;

/**
 * 
 * Manages everything to do with the room:
 *  - Changing rooms
 *  - Methods to call rooms to see if they're open
 *  - Openning/unlocking room
 *  - Get/Set room
 * 
 */
public class RoomManager : MonoBehaviour
{
    public static RoomManager Inst;

    [SerializeField] RoomData[] m_Rooms;
    /// <summary>
    /// -1 means no room has been entered yet, and ChangeRoom then skips the map transition.
    /// </summary>
    int m_CurrRoomIndex = -1;
    [SerializeField] GameObject m_HUDPrefab;
    HUDMenu m_HUDMenu;
    [SerializeField] Transform m_RoomContainer;
    RoomData m_CurrRoom;
    [SerializeField] GameObject m_BigEndScenePrefab;
    GameObject m_BigEndSceneInst;
    [SerializeField] GameObject m_ItemFloatyPrefab;
    [SerializeField] GameObject m_EndingScreenPrefab;

    public HUDMenu GetHUD() { return m_HUDMenu; }
    public int GetCurrRoomIndex() { return m_CurrRoomIndex; }

    void Start()
    {
        // A second instance only logs a message; it is not destroyed and Inst keeps pointing at
        // the first.
        if (Inst == null)
        {
            Inst = this;
        }
        else
        {
            Debug.Log("Should only be one Room Manager");
        }
    }

    public Transform GetRoomContainer()
    {
        return m_RoomContainer;
    }

    void PopulateRoomUI()
    {
        if (m_CurrRoom)
        {
            m_HUDMenu.m_LblYouArHereRoom.text = m_CurrRoom.GetRoomDisplayName();
        }
    }

    public void ChangeRoom(int roomIndex)
    {
        // The index is turned back into a name and searched again, with no transition. If two
        // rooms share a name, the first match wins, so ChangeRoom(5) can land on an earlier index.
        ChangeRoom(m_Rooms[roomIndex].GetName(), false);
    }

    /// <summary>
    /// Array.FindIndex returns the first room whose GetName equals roomKey, or -1, which leads to
    /// the teardown branch.
    /// </summary>
    public void ChangeRoom(string roomKey, bool showTransition = true)
    {
        // Find the next room 
        var index = Array.FindIndex(m_Rooms, x => x.GetName() == roomKey);

        // if the next room is available - go into the room
        if (index != -1)
        {
            // The old index is kept so the map animation knows where the travel starts.
            var prevRoomIndex = m_CurrRoomIndex;
            m_CurrRoomIndex = index;

            // leaving the room, destroy it
            if (m_CurrRoom)
            {
                // The previous room is a clone made by an earlier call, never an entry of m_Rooms,
                // so the prefabs themselves stay intact.
                Destroy(m_CurrRoom.gameObject);
            }

            // instantiate the next room in the container
            var nextRoomObj = Instantiate(m_Rooms[index].gameObject, m_RoomContainer);
            // From here m_CurrRoom refers to the new clone, so later calls read its EnterSFX and
            // music fields.
            m_CurrRoom = nextRoomObj.GetComponent<RoomData>();

            // Make sure the HUD Menu is showing
            if (m_HUDMenu == null)
            {
                // The HUD is created once, in the same container as the rooms, and survives later
                // room changes.
                var hudGO = GameObject.Instantiate(m_HUDPrefab, m_RoomContainer.transform);
                m_HUDMenu = hudGO.GetComponent<HUDMenu>();
            }
            PopulateRoomUI();

            // Among UI siblings, later ones draw over earlier ones, so this keeps the HUD above
            // the room instantiated just before it.
            m_HUDMenu.transform.SetAsLastSibling();

            //Remember where you are
            SCGameMgr.Inst.SetVar(SCGameMgr.KEY_INT_ROOM_INDEX, index);

            // stop any conversation
            DialogueManager.StopConversation();

            // index is never -1 here, so in effect the transition plays when it is requested and a
            // previous room exists. The first room entered gets neither animation nor sound.
            if (showTransition && prevRoomIndex != -1 && m_CurrRoomIndex != -1)
            {
                //animate between rooms
                if (prevRoomIndex != 9)
                {
                    // Leaving index 9 skips the map animation, but the entry sound below still
                    // plays.
                    m_HUDMenu.TravelByMap(prevRoomIndex, m_CurrRoomIndex);
                }
                SCAudioMgr.Inst.PlaySoundByName(m_CurrRoom.EnterSFX);
            }
            // this is the case if reloading a game, so the transition is hidden, but the room enter sfx will still fire
            else if (!showTransition && m_CurrRoomIndex == 11)
            {
                // With no transition, only index 11 plays its entry sound.
                SCAudioMgr.Inst.PlaySoundByName(m_CurrRoom.EnterSFX);
            }

            // Music is picked after m_CurrRoom is set. The save that follows runs after SetVar, so
            // the saved data holds the new room index.
            StartRoomMusic();

            // Save the game after the room transition
            SCGameMgr.Inst.Save();

            // set up conversation to fire if we haven't visited before
            var roomIntroText = m_CurrRoom.GetName() + "Intro";
            // The key is the room name plus "Intro", so "RoomBath" gives "RoomBathIntro". The flag
            // is set even when no such conversation exists, so each room is checked only once.
            if (SCGameMgr.Inst.GetVarBool(roomIntroText) == false)
            {
                SCGameMgr.Inst.SetVar(roomIntroText, true);
                if (DialogueManager.DatabaseManager.masterDatabase.GetConversation(roomIntroText) != null)
                {
                    DialogueManager.StartConversation(roomIntroText);
                }
            }

        }
        else
        {
            // An unknown key destroys the live room and the HUD but leaves m_CurrRoomIndex
            // unchanged. Destroyed Unity objects compare equal to null, so the next successful
            // ChangeRoom builds a new HUD.
            Debug.Log("Room " + roomKey + " not found. Unloading everything.");

            if (m_CurrRoom)
            {
                Destroy(m_CurrRoom.gameObject);
            }

            if (m_HUDMenu)
            {
                Destroy(m_HUDMenu.gameObject);
            }
        }
    }

    /// <summary>
    /// A non-empty musicConfig wins. Otherwise "RoomBath" picks MusicByQuestNames[1] while its
    /// quest is active, and "RoomWorkout" picks it once its quest is done, falling back to [0];
    /// both need at least two entries. Any other room leaves the current music playing.
    /// </summary>
    void StartRoomMusic()
    {
        if (!string.IsNullOrEmpty(m_CurrRoom.musicConfig))
        {
            SCAudioMgr.Inst.StartStreamingMusic(m_CurrRoom.musicConfig);
        }
        else if (m_CurrRoom.m_RoomNameTag == "RoomBath")
        {
            if (QuestLog.IsQuestActive(m_CurrRoom.MusicConditionalQuest))
            {
                SCAudioMgr.Inst.StartStreamingMusic(m_CurrRoom.MusicByQuestNames[1]);
            }
            else
            {
                SCAudioMgr.Inst.StartStreamingMusic(m_CurrRoom.MusicByQuestNames[0]);
            }
        }
        else if (m_CurrRoom.m_RoomNameTag == "RoomWorkout")
        {
            if (QuestLog.IsQuestDone(m_CurrRoom.MusicConditionalQuest))
            {
                SCAudioMgr.Inst.StartStreamingMusic(m_CurrRoom.MusicByQuestNames[1]);
            }
            else
            {
                SCAudioMgr.Inst.StartStreamingMusic(m_CurrRoom.MusicByQuestNames[0]);
            }
        }

    }

    //////////////////////////
    void EvaluateSuddCityGameObjectsInRoom(Transform child)
    {
        // A single transform can carry both components, and each one present is evaluated.
        var clickableObj = child.GetComponent<ClickableUIElement>();
        if (clickableObj)
        {
            clickableObj.EvaluateHideCondition();
        }

        var arrowObj = child.GetComponent<ArrowToRoom>();
        if (arrowObj)
        {
            arrowObj.EvaluateLockConditions();
        }
    }

    public void ReEvaluateItemsInActiveRoom()
    {
        // Only direct children and grandchildren of the room are visited; deeper objects are not
        // evaluated.
        foreach (Transform parent in m_CurrRoom.transform)
        {
            EvaluateSuddCityGameObjectsInRoom(parent);
            foreach (Transform child in parent)
            {
                EvaluateSuddCityGameObjectsInRoom(child);
            }
        }

        // Music is re-run so quest-driven tracks update; StartStreamingMusic returns early when
        // the same clip is already settled.
        StartRoomMusic();
    }

    public void SetRoomArrowVisibility(bool showStatus)
    {
        // Unlike ReEvaluateItemsInActiveRoom, only grandchildren are checked, so an arrow that is
        // a direct child of the room is not toggled.
        foreach (Transform parent in m_CurrRoom.transform)
        {
            foreach (Transform child in parent)
            {
                var arrow = child.GetComponent<ArrowToRoom>();
                if (arrow)
                {
                    arrow.gameObject.SetActive(showStatus);
                }
            }
        }
    }

    public void PlayEndingAnim()
    {
        // The ending scene goes under the first Canvas found among SCGameMgr's children, not under
        // the room container.
        Canvas can = SCGameMgr.Inst.gameObject.GetComponentInChildren<Canvas>();
        m_BigEndSceneInst = GameObject.Instantiate(m_BigEndScenePrefab, can.transform);
        var anim = m_BigEndSceneInst.GetComponent<ClimaxAnimScript>();
        anim.TriggerShake();
    }


    public void FloatItemIconToHUD(string ItemName, float startPosX = 100f, float startPosY = 200f)
    {
        SCGameMgr.Inst.PlaySoundByName("GetItem");

        // The floaty sits in the room container, not in the room, so a room change does not
        // destroy it; Init receives the name and start coordinates, which default to 100 and 200.
        var floatObj = GameObject.Instantiate(m_ItemFloatyPrefab, m_RoomContainer.transform);
        var FloatyItemStartStuff = floatObj.GetComponent<ItemFromConversation>();
        FloatyItemStartStuff.Init(ItemName,startPosX,startPosY);
    }

    public void ShowEndingScreen()
    {
        // The screen is not referenced anywhere afterwards; it sits beside the room, so it
        // survives room changes.
        GameObject.Instantiate(m_EndingScreenPrefab, m_RoomContainer.transform);
    }


}
