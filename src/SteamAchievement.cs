/*
 * Unlocks Steam achievements on request, but only for IDs in a fixed list built in Awake. Other
 * code calls FindAndUnlockAchievement through the static instance. An ID not in the list is
 * ignored, and one that Steam already reports as unlocked is not set again.
 */
using UnityEngine;
using Steamworks;
using System.Collections.Generic;

public class SteamAchievement : MonoBehaviour
{
    public static SteamAchievement instance;

    private List<string> achievements = new List<string>();

    private void Awake()
    {
        instance = this;

        InitAchievements();
    }

    /// <summary>
    /// Only the out value is used; the success flag that GetAchievement returns is not checked.
    /// </summary>
    private bool IsThisAchievementUnlocked(string id)
    {
        SteamUserStats.GetAchievement(id, out bool isUnlocked);

        return isUnlocked;
    }

    private void UnlockAchievement(string id)
    {
        SteamUserStats.SetAchievement(id);
    }

    private void Update()
    {
        
    }

    private void ClearAchievementStatus(string id)
    {
        SteamUserStats.ClearAchievement(id);
    }

    /// <summary>
    /// Checks list membership first so only known IDs reach Steam, then skips the set call when the
    /// achievement is already unlocked.
    /// </summary>
    public void FindAndUnlockAchievement(string id)
    {
        if (!achievements.Contains(id))
            return;

        if (IsThisAchievementUnlocked(id))
            return;
        else
            UnlockAchievement(id);
    }

    /// <summary>
    /// The order of entries has no effect, because the list is only used for Contains lookups.
    /// </summary>
    private void InitAchievements()
    {
        achievements.Add("achievement_09");
        achievements.Add("achievement_05");
        achievements.Add("achievement_12");
        achievements.Add("achievement_08");
        achievements.Add("achievement_13");
        achievements.Add("achievement_07");
        achievements.Add("achievement_06");
        achievements.Add("achievement_33");
        achievements.Add("achievement_11");
        achievements.Add("achievement_10");
        achievements.Add("achievement_04");
        achievements.Add("achievement_03");
        achievements.Add("achievement_01");
        achievements.Add("achievement_14");
        achievements.Add("achievement_18");
        achievements.Add("achievement_15");
        achievements.Add("achievement_19");
        achievements.Add("achievement_21");
        achievements.Add("achievement_16");
        achievements.Add("achievement_26");
        achievements.Add("achievement_17");
        achievements.Add("achievement_23");
        achievements.Add("achievement_27");
        achievements.Add("achievement_30");
        achievements.Add("achievement_24");
        achievements.Add("achievement_28");
        achievements.Add("achievement_31");
        achievements.Add("achievement_35");
        achievements.Add("achievement_36");
        achievements.Add("achievement_25");
        achievements.Add("achievement_29");
        achievements.Add("achievement_34");
    }
}
