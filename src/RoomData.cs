/*
 * Holds per-room settings on a room prefab: its name tag, the tags of connecting rooms, quest
 * conditions, music choices and the sound played on entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomData : MonoBehaviour
{
    [SerializeField] public string m_RoomNameTag = "";
    [SerializeField] public string[] connectingRoomTags;
    [SerializeField] public string[] questUnlockConditions;
    [SerializeField] public string musicConfig;
    [SerializeField] public string MusicConditionalQuest;
    [SerializeField] public string[] MusicByQuestNames;
    [SerializeField] public string EnterSFX = "Footsteps";


    /// <summary>
    /// Returns the raw tag; RoomManager.ChangeRoom matches room keys against this value, while the
    /// display methods below pass tags through SCGameMgr.GetLocalizedText.
    /// </summary>
    public string GetName() { return m_RoomNameTag; }
    
    public string GetRoomDisplayName()
    {
        return SCGameMgr.GetLocalizedText(m_RoomNameTag);
    }

    /// <summary>
    /// Builds a new list on each call, with one localized name per entry of connectingRoomTags, in
    /// the same order.
    /// </summary>
    public List<string> GetConnectingRoomDisplayNames()
    {
        List<string> arr = new List<string>();
        for(int i=0; i < connectingRoomTags.Length; ++i)
        {
            arr.Add(SCGameMgr.GetLocalizedText(connectingRoomTags[i]));
        }
        return arr;
    }

}
