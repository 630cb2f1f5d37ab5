/*
 * Unlocks achievements through gameManager.GPGSMgr as the player's totals cross thresholds. Init
 * looks up, for XP, distance, speed and overtakes, the achievement that follows the one matching a
 * value of 0. Update compares each total with its pending threshold, unlocks that achievement and
 * moves on to the next one.
 */
using UnityEngine;
using System;

[Serializable]
public class UnlockAchievements
{
    private Overtake_Achievement nextXPAch;
    private Overtake_Achievement nextDistanceAch;
    private Overtake_Achievement nextSpeedAch;
    private Overtake_Achievement nextOvertakesAch;

    private Overtake_GameManager gameManager;
    private AchievementsManager achMgr;

    void UnlockAchievement(string GPGSId)
    {
        // The result callback is empty, so a failed unlock is not retried here; the pending
        // threshold still advances.
        gameManager.GPGSMgr.UnlockAchievement(GPGSId, success => { });
    }

    public void Init()
    {
        gameManager = Overtake_GameManager.GetInstance();
        // When the player is not logged in, achMgr stays null, so Update retries Init on its next
        // logged-in call.
        if (!gameManager.GPGSMgr.IsLogin())
            return;

        achMgr = gameManager.Achievements;
        nextXPAch = achMgr.GetNextXPAchievement(achMgr.GetCurrentXPAchievement(0));
        nextDistanceAch = achMgr.GetNextDistanceAchievement(achMgr.GetCurrentDistanceAchievement(0));
        nextSpeedAch = achMgr.GetNextSpeedAchievement(achMgr.GetCurrentSpeedAchievement(0));
        nextOvertakesAch = achMgr.GetNextOvertakesAchievement(achMgr.GetCurrentOvertakesAchievement(0));

    }
    public void Update(float xp,float distance,float speed,float overtakes)
    {
        if (!gameManager.GPGSMgr.IsLogin())
            return;

        if (achMgr == null)
            Init();

        // At most one achievement per category unlocks per call. If xp passes two thresholds at
        // once, the second unlocks on the next Update.
        if (xp >= nextXPAch.RequiredPoints)
        {
            UnlockAchievement(nextXPAch.GGSId);
            nextXPAch = achMgr.GetNextXPAchievement(nextXPAch);
        }

        if (distance >= nextDistanceAch.RequiredPoints)
        {
            UnlockAchievement(nextDistanceAch.GGSId);
            nextDistanceAch = achMgr.GetNextDistanceAchievement(nextDistanceAch);
        }

        if (speed >= nextSpeedAch.RequiredPoints)
        {
            UnlockAchievement(nextSpeedAch.GGSId);
            nextSpeedAch = achMgr.GetNextSpeedAchievement(nextSpeedAch);
        }

        if (overtakes >= nextOvertakesAch.RequiredPoints)
        {
            UnlockAchievement(nextOvertakesAch.GGSId);
            nextOvertakesAch = achMgr.GetNextOvertakesAchievement(nextOvertakesAch);
        }
    }
}
