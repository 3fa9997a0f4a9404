/*
 * Keeps an in-memory table of seven named achievements, each starting unachieved, and marks a
 * matching entry achieved and logs it the first time it is granted. Start always overwrites the
 * static Inst, so the last instance to start is the one callers reach.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class SCSteamManager : MonoBehaviour
{
    public static SCSteamManager Inst;

    /// <summary>
    /// Only tags entries; GiveAchievement matches on the string names below, not on these values.
    /// </summary>
    enum Achievement
    {
        ReadyToWorkOut,
        ClickedVonStabbington,
        FoundAllReptiles,
        CookiesFromKaeldra,
        FoundAllAlibis,
        CompletedGame,
        ClickedAllCats,
    };
    /// <summary>
    /// Each name must equal the string callers pass, as with "FoundAllAlibis" from the game
    /// manager; all descriptions are empty.
    /// </summary>
    Achievement_t[] m_Achievements =
    {
        new Achievement_t(Achievement.ReadyToWorkOut, "ReadyToWorkOut", ""),
        new Achievement_t(Achievement.ClickedVonStabbington, "ClickedVonStabbington", ""),
        new Achievement_t(Achievement.FoundAllReptiles, "FoundAllReptiles", ""),
        new Achievement_t(Achievement.CookiesFromKaeldra, "CookiesFromKaeldra", ""),
        new Achievement_t(Achievement.FoundAllAlibis, "FoundAllAlibis", ""),
        new Achievement_t(Achievement.CompletedGame, "CompletedGame", ""),
        new Achievement_t(Achievement.ClickedAllCats, "ClickedAllCats", "")
    };





    /// <summary>
    /// The achieved flag lives only in memory, so it starts false each time this component is
    /// created.
    /// </summary>
    private class Achievement_t
    {
        public Achievement m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;


        /// <summary>
        /// Achievement Constructor, used for building a list of achievements.
        /// </summary>
        public Achievement_t(Achievement achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
        }
    }



    public void Start()
    {
        Inst = this;
    }

    /// <summary>
    /// Marks the named achievement as achieved and logs it once; an unknown name changes nothing.
    /// </summary>
    public void GiveAchievement(string AchievementIDName)
    {
        foreach (Achievement_t achievement in m_Achievements)
        {
            // The loop does not stop at a match, so every entry with that name is checked.
            if (achievement.m_strName == AchievementIDName && !achievement.m_bAchieved)
            {
                achievement.m_bAchieved = true;
                Debug.Log("Achievement unlocked: " + AchievementIDName);
            }
        }
    }

    protected virtual void Update()
    {

    }

    private int m_WaitNumFrames;
}
