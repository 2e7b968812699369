/*
 * Wraps the Google Play Games platform for sign-in, sign-out, the achievements screen and
 * achievement reporting. setupGPG builds a default client configuration, initializes the platform
 * instance and activates it, and is meant to run before the other methods. Gameplay methods turn
 * game events into achievement reports through two private helpers: one reports a fraction of
 * completion, the other increments step-based achievements. Every reporting path first checks that
 * the local user is authenticated and silently does nothing otherwise.
 */
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using System;

using GooglePlayGames.BasicApi.Multiplayer;

using SmartLocalization;
using GooglePlayGames.BasicApi.Events;
using UnityEngine.Events;

public class GPGRepository
{
    static Action<bool> _onOauthSuccessCallback;
    static Action<bool> _onOauthFailedCallback;
    public bool isLoggedIn()
    {
        return PlayGamesPlatform.Instance.localUser.authenticated;
    }
    /// <summary>
    /// Authentication runs only when the user is not yet authenticated; isSilent is passed to
    /// Authenticate so a silent attempt shows no sign-in UI. If the user is already signed in, no
    /// authentication happens and onFailedCallback is invoked instead.
    /// </summary>
    public void signIn(bool isSilent = false,UnityAction onSuccessCallback = null, UnityAction onFailedCallback = null)
    {
        if (!PlayGamesPlatform.Instance.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.Authenticate((success) =>
            {
                if(success)
                {
                    onSuccessCallback?.Invoke();
                }
                else
                {
                    onFailedCallback?.Invoke();
                }
            }, isSilent);
        }else{
            onFailedCallback?.Invoke();
        }

    }

    /// <summary>
    /// Sign-out is synchronous here: onSuccessCallback runs right after SignOut returns, and only
    /// when a user was authenticated.
    /// </summary>
    public void signOut(UnityAction onSuccessCallback = null, UnityAction onFailedCallback = null) {
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.SignOut();
            onSuccessCallback?.Invoke();
        }
        else
        {
            onFailedCallback?.Invoke();
        }
    }

    public void ShowAchievementWindow()
    {
        if (!PlayGamesPlatform.Instance.localUser.authenticated) return;
        PlayGamesPlatform.Instance.ShowAchievementsUI();
    }

    #region Achievements

    #region Order 1
    /// <summary>
    /// percentage is a fraction where 1 means complete, so it is scaled to the 0–100 range
    /// ReportProgress expects; for example, 0.5 is reported as 50. The callback logs the same
    /// message whatever the success flag is.
    /// </summary>
    void UnlockAchievement(string achievementID, float percentage = 1f)
    {
        if (!PlayGamesPlatform.Instance.localUser.authenticated) return;
        PlayGamesPlatform.Instance.ReportProgress(achievementID, percentage * 100f, success =>
        {
            Debug.Log("achievement Unloked");
        });
    }
    /// <summary>
    /// Adds value steps to an incremental achievement rather than setting a percentage; the default
    /// of one step suits per-event triggers.
    /// </summary>
    void TriggerAchievement(string achievementName,int value = 1)
    {
        if (!PlayGamesPlatform.Instance.localUser.authenticated) return;
        PlayGamesPlatform.Instance.IncrementAchievement(achievementName, value, success =>
        {
            Debug.Log("achievement Unloked");
        });
    }

    #region Gameplay Specific
    public void TriggerFirstTap()
    {
        UnlockAchievement("ACHIEVEMENT_ID_FIRST_TAP", 1);
    }

    /// <summary>
    /// A single kill unlocks the first tier outright and adds one step to each of the other eleven
    /// tiers, so all tiers advance together.
    /// </summary>
    public void TriggerKillAlcyons()
    {
        UnlockAchievement("ACHIEVEMENT_ID_KILL_ALCYON_1", 1);
        TriggerAchievement("ACHIEVEMENT_ID_KILL_ALCYON_2");
        TriggerAchievement("ACHIEVEMENT_ID_KILL_ALCYON_3");
        TriggerAchievement("ACHIEVEMENT_ID_KILL_ALCYON_4");
        TriggerAchievement("ACHIEVEMENT_ID_KILL_ALCYON_5");
        TriggerAchievement("ACHIEVEMENT_ID_KILL_ALCYON_6");
        TriggerAchievement("ACHIEVEMENT_ID_KILL_ALCYON_7");
        TriggerAchievement("ACHIEVEMENT_ID_KILL_ALCYON_8");
        TriggerAchievement("ACHIEVEMENT_ID_KILL_ALCYON_9");
        TriggerAchievement("ACHIEVEMENT_ID_KILL_ALCYON_10");
        TriggerAchievement("ACHIEVEMENT_ID_KILL_ALCYON_11");
        TriggerAchievement("ACHIEVEMENT_ID_KILL_ALCYON_12");
    }
    public void TriggerWinConsecutive(float winAmounts)
    {
        // Progress is winAmounts out of 10; for example, 3 wins give 0.3, reported as 30 percent.
        UnlockAchievement("ACHIEVEMENT_ID_WIN_10_TIMES",winAmounts/10);
    }
    public void TriggerTraceApparatus()
    {
        TriggerAchievement("ACHIEVEMENT_ID_TRACE_MACHINES_1");
        TriggerAchievement("ACHIEVEMENT_ID_TRACE_MACHINES_2");
        TriggerAchievement("ACHIEVEMENT_ID_TRACE_MACHINES_3");
        TriggerAchievement("ACHIEVEMENT_ID_TRACE_MACHINES_4");
    }
    public void TriggerUniqueComboPetticle()
    {
        UnlockAchievement("ACHIEVEMENT_ID_UNIQUE_COMBO_PETTICLE_1");
        TriggerAchievement("ACHIEVEMENT_ID_UNIQUE_COMBO_PETTICLE_2");
        TriggerAchievement("ACHIEVEMENT_ID_UNIQUE_COMBO_PETTICLE_3");
        TriggerAchievement("ACHIEVEMENT_ID_UNIQUE_COMBO_PETTICLE_4");
    }
    /// <summary>
    /// Grade 0 counts toward the perfect-seal achievement and also reports perfectAmount out of 50;
    /// for example, 25 perfects give 0.5, reported as 50 percent. Grades 1 and 2 increment their
    /// own achievements, and any other grade reports nothing.
    /// </summary>
    public void TriggerMinigameReward(int grade, float perfectAmount)
    {
        switch(grade)
        {
            case 0:
                TriggerAchievement("ACHIEVEMENT_ID_COLLECT_SEAL_PERFECT");
                UnlockAchievement("ACHIEVEMENT_ID_COLLECT_50_SEAL",perfectAmount/50);
                break;
            case 1:
                TriggerAchievement("ACHIEVEMENT_ID_COLLECT_SEAL_GREAT");
                break;
            case 2:
                TriggerAchievement("ACHIEVEMENT_ID_COLLECT_SEAL_OK");
                break;
        }
    }
    /// <summary>
    /// Each potion type fully unlocks its first-craft achievement and adds one step to its second
    /// tier; types not listed here report nothing.
    /// </summary>
    public void TriggerCraftPotion(MiniGameType type)
    {
        switch (type)
        {
            case MiniGameType.AccuracyPotion:
                UnlockAchievement("ACHIEVEMENT_ID_CRAFT_ACCURACY_1");
                TriggerAchievement("ACHIEVEMENT_ID_CRAFT_ACCURACY_2");
                break;
            case MiniGameType.DamagePotion:
                UnlockAchievement("ACHIEVEMENT_ID_CRAFT_DAMAGE_1");
                TriggerAchievement("ACHIEVEMENT_ID_CRAFT_DAMAGE_2");
                break;
            case MiniGameType.HPPotion:
                UnlockAchievement("ACHIEVEMENT_ID_CRAFT_HP_1");
                TriggerAchievement("ACHIEVEMENT_ID_CRAFT_HP_2");
                break;
            case MiniGameType.SpeedPotion:
                UnlockAchievement("ACHIEVEMENT_ID_CRAFT_SPEED_1");
                TriggerAchievement("ACHIEVEMENT_ID_CRAFT_SPEED_2");
                break;
            case MiniGameType.DefensePotion:
                UnlockAchievement("ACHIEVEMENT_ID_CRAFT_DEFENSE_1");
                TriggerAchievement("ACHIEVEMENT_ID_CRAFT_DEFENSE_2");
                break;
        }
    }
    /// <summary>
    /// The same owned count is divided by each tier's target; for example, a value of 3 reports
    /// 300, 150, 100, 75, 60 and 25 percent for targets 1, 2, 3, 4, 5 and 12.
    /// </summary>
    public void TriggerUniquePetticleOwned(float value)
    {
        UnlockAchievement("ACHIEVEMENT_ID_OWN_PETTICLE_1",value/1);
        UnlockAchievement("ACHIEVEMENT_ID_OWN_PETTICLE_2", value / 2);
        UnlockAchievement("ACHIEVEMENT_ID_OWN_PETTICLE_3", value / 3);
        UnlockAchievement("ACHIEVEMENT_ID_OWN_PETTICLE_4", value / 4);
        UnlockAchievement("ACHIEVEMENT_ID_OWN_PETTICLE_5", value / 5);
        UnlockAchievement("ACHIEVEMENT_ID_OWN_PETTICLE_12", value / 12);
    }

    /// <summary>
    /// Only the three bonding types listed unlock anything; any other value falls through without a
    /// report.
    /// </summary>
    public void TriggerPetticleBondCollection(PetticleBondingType type)
    {
        switch (type)
        {
            case PetticleBondingType.Metabon:
                UnlockAchievement("ACHIEVEMENT_ID_COLLECT_ALL_METABON_PETTICLE");
                break;
            case PetticleBondingType.Covabon:
                UnlockAchievement("ACHIEVEMENT_ID_COLLECT_ALL_COVABON_PETTICLE");
                break;
            case PetticleBondingType.Iobon:
                UnlockAchievement("ACHIEVEMENT_ID_COLLECT_ALL_IOBON_PETTICLE");
                break;
        }
    }
    public void TriggerOwn99SamePetticle(float value)
    {
        // Progress is value out of 99; for example, 33 copies give about 0.333, reported as about
        // 33.3 percent.
        UnlockAchievement("ACHIEVEMENT_ID_OWN_99_SAME_PETTICLE",value/99);
    }
    public void TriggerRoubLevelUp()
    {
        // The explicit step of 1 on the first three tiers equals the default used by the remaining
        // tiers, so each level-up adds one step to all seven.
        TriggerAchievement("ACHIEVEMENT_ID_EARN_STAR_1", 1);
        TriggerAchievement("ACHIEVEMENT_ID_EARN_STAR_2",1);
        TriggerAchievement("ACHIEVEMENT_ID_EARN_STAR_3",1);
        TriggerAchievement("ACHIEVEMENT_ID_EARN_STAR_4");
        TriggerAchievement("ACHIEVEMENT_ID_EARN_STAR_5");
        TriggerAchievement("ACHIEVEMENT_ID_EARN_STAR_6");
        TriggerAchievement("ACHIEVEMENT_ID_EARN_STAR_7");
    }
    public void TriggerFlirtBery()
    {
        UnlockAchievement("ACHIEVEMENT_ID_FLIRTING_WITH_BERY");
    }
    public void TriggerKillEvilPetticleBoss()
    {
        UnlockAchievement("ACHIEVEMENT_ID_KILL_EVIL_PETTICLE_BOSS");
    }
    #endregion

    #endregion
    #endregion

    public void setupGPG()
    {
        // The builder is used with no options set, so the platform runs with its default client
        // configuration.
        PlayGamesClientConfiguration config = new
         PlayGamesClientConfiguration.Builder()
            .Build();
        // InitializeInstance must come before Activate so the activated platform uses this
        // configuration; debug logging is also turned on for all later platform calls.
        PlayGamesPlatform.InitializeInstance(config);
        // recommended for debugging:
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();
    }
}
