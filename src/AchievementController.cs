/*
 * Keeps a table of achievement progress keyed by achievement ID, shares it with GameManager, and
 * moves progress forward from gameplay hooks. On construction the table is taken from
 * GameManager.shared().GameAchievement; if that is null, a new one is built from the SOAchievement
 * assets and handed back. The static Trigger helpers turn game events into calls to
 * TriggerAchievement (adds an amount) or TriggerAchievementSetValue (sets an absolute value). Both
 * raise OnAchievementTriggered on every change and OnAchievementUnlocked once, when the item
 * becomes unlocked. Progress reaches GameManager only through Save(), which TriggerLose calls
 * itself.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alriria.Core;

public class AchievementController : Singleton<AchievementController>,IJsonify
{

    /// <summary>
    /// Maps objectID strings to AchievementItem values. Load and Save pass this table to and from
    /// GameManager as the same object, and FromJsonToData and ImportData replace it.
    /// </summary>
    Hashtable gameAchievement;

    /// <summary>
    /// Runs Reset, and so Load, so GameManager.shared() must be usable before this singleton is
    /// first built.
    /// </summary>
    public AchievementController()
    {
        Reset();
    }

    public delegate void AchievementControllerDelegate(AchievementItem item);
    /// <summary>
    /// Raised after OnAchievementTriggered in the same call, and only when that call left the item
    /// unlocked.
    /// </summary>
    public event AchievementControllerDelegate OnAchievementUnlocked;
    /// <summary>
    /// Raised on every value change to an item that was still locked, including the change that
    /// unlocks it.
    /// </summary>
    public event AchievementControllerDelegate OnAchievementTriggered;

    public void Reset()
    {
        Load();        
    }

    /// <summary>
    /// Existing saved progress is kept as it is; the asset list is read only when GameManager holds
    /// no table yet.
    /// </summary>
    public void Load()
    {
        this.gameAchievement = GameManager.shared().GameAchievement;
        // The loop below adds every asset found under GameAsset/AchievementList, and Save then
        // stores the new table so the next Load reuses it.
        if (this.gameAchievement == null)//for the first time : build new assessment
        {
            this.gameAchievement = new Hashtable();
            SOAchievement[] achievements = Resources.LoadAll<SOAchievement>("GameAsset/AchievementList");
            for (int i=0;i<achievements.Length;i++) 
            {
                AddAchievement(achievements[i]);
            }
            Save();
        }

    }

    public void Save()
    {
        GameManager.shared().GameAchievement = this.gameAchievement;
    }

    /// <summary>
    /// If the ID is already in the table, the existing item and its progress are left untouched.
    /// </summary>
    public void AddAchievement(SOAchievement pSoAchievement)
    {
        if (gameAchievement.ContainsKey(pSoAchievement.objectID) == false)
        {
            gameAchievement[pSoAchievement.objectID] = new AchievementItem(pSoAchievement);    
        }   
    }

    /// <summary>
    /// Lists only the items returned by AllAchievements, so items without an SOAchievement are not
    /// shown.
    /// </summary>
    public override string ToString()
    {
        string str = "---ACHIEVEMENT---\n";
        foreach (AchievementItem item in this.AllAchievements)
        {
            str += item.ToString();
        }
        return str;
    }

    /// <summary>
    /// The ID must be in the table, because the cast result is used without a null check.
    /// </summary>
    public int GetAchievementValue(string achievementID)
    {
        return (gameAchievement[achievementID] as AchievementItem).CurrentValue;
    }

    public int GetAchievementValue(SOAchievement soAchievement)
    {
        return GetAchievementValue(soAchievement.objectID);
    }

    /// <summary>
    /// Replaces the progress instead of adding to it. For example, CurrentValue 3 with value 2
    /// becomes 2. IDs not in the table are ignored.
    /// </summary>
    public void TriggerAchievementSetValue(string achievementID, int value = 1)
    {
        if (gameAchievement.ContainsKey(achievementID))
        {
            AchievementItem item = gameAchievement[achievementID] as AchievementItem;
            // An unlocked item is frozen: its value is not changed and neither event fires again.
            if (item.IsUnlocked == true) { return; }
            item.CurrentValue = value;
            if (OnAchievementTriggered != null)
            {
                OnAchievementTriggered(item);
            }

            // IsUnlocked is read again after the update. The item was locked at the earlier check,
            // so a true result means this call unlocked it, and the analytics log and unlock event
            // happen only once per item.
            if (item.IsUnlocked == true)
            {
                FlurryAnalyticsController.shared().LogAchievement(item);
                if (OnAchievementUnlocked != null)
                {
                    OnAchievementUnlocked(item);
                }
            }
        }            
    }

    /// <summary>
    /// Adds amount to the progress. For example, CurrentValue 3 with amount 2 becomes 5. IDs not in
    /// the table and items that are already unlocked are ignored, and the events follow the same
    /// order as in TriggerAchievementSetValue.
    /// </summary>
    public void TriggerAchievement(string achievementID, int amount = 1)
    {
        if (gameAchievement.ContainsKey(achievementID))
        {
            AchievementItem item = gameAchievement[achievementID] as AchievementItem;
            if (item.IsUnlocked == true) { return; }
            item.CurrentValue += amount;
            if (OnAchievementTriggered != null)
            {
                OnAchievementTriggered(item);
            }

            if (item.IsUnlocked == true)
            {
                FlurryAnalyticsController.shared().LogAchievement(item);
                if (OnAchievementUnlocked != null)
                {
                    OnAchievementUnlocked(item);
                }
            }
        }
    }


    /// <summary>
    /// Clear achievement progress to zero 
    /// </summary>
    /// <param name="achievementID">Achievement ID.</param> 
    public void ResetAchievement(string achievementID)
    {
        // Unlike the trigger methods, this raises no events. It also leaves unlocked items and
        // unknown IDs alone.
        if (gameAchievement.ContainsKey(achievementID))
        {
            AchievementItem item = gameAchievement[achievementID] as AchievementItem;
            if (item.IsUnlocked)
            {
                return;
            }else
            {
                item.CurrentValue = 0;
                return;
            }
        }   
    }

    /// <summary>
    /// Counts only items that have an SOAchievement, because it goes through the filtered
    /// AllAchievements list.
    /// </summary>
    public int Count()
    {
        return this.AllAchievements.Count;
    }

    public int UnlockedCount()
    {
        return this.AllAchievements.Where(x => x.IsUnlocked).Count();
    }

    /// <summary>
    /// Builds a new list on every read, so changing the list does not change the table. Entries
    /// whose SOAchievement is null are dropped, and the rest are sorted by ID.
    /// </summary>
    public List<AchievementItem> AllAchievements
    {
        get
        {
            List<AchievementItem> items = new List<AchievementItem>();
            foreach (DictionaryEntry entry in this.gameAchievement)
            {
                AchievementItem item = entry.Value as AchievementItem;
                //integrity for when adding new achievements.
                if (item.SOAchievement != null)
                {
                    items.Add(item);
                }
            }

            return SortItems(items);
        }
    }

    /// <summary>
    /// Sorts the list in place by the asset's objectID with string.CompareTo. For example,
    /// "Achievement.Alcyons.05" comes before "Achievement.Alcyons.10".
    /// </summary>
    List<AchievementItem> SortItems(List<AchievementItem> items)
    {
        items.Sort(delegate(AchievementItem x, AchievementItem y)
        {
            return x.SOAchievement.objectID.CompareTo(y.SOAchievement.objectID);
        });
        return items;
    }

    #region  Public param call

    //kill alcyons achievement
    public static void TriggerKillAlcyons()
    {
        // Each tier is a separate entry with its own counter, so every kill adds 1 to all five
        // tiers, and each tier unlocks on its own.
        AchievementController.shared().TriggerAchievement("Achievement.Alcyons.05", 1);
        AchievementController.shared().TriggerAchievement("Achievement.Alcyons.10", 1);
        AchievementController.shared().TriggerAchievement("Achievement.Alcyons.15", 1);
        AchievementController.shared().TriggerAchievement("Achievement.Alcyons.25", 1);
        AchievementController.shared().TriggerAchievement("Achievement.Alcyons.50", 1);
    }

    //Trace calculator
    public static void TriggerTraceApparatus()
    {
        AchievementController.shared().TriggerAchievement("Achievement.Apparatus.10", 1);
        AchievementController.shared().TriggerAchievement("Achievement.Apparatus.50", 1);
        AchievementController.shared().TriggerAchievement("Achievement.Apparatus.99", 1);
    }

    //Kill boss achievement
    public static void TriggerKillEvilPetticleBoss()
    {
        AchievementController.shared().TriggerAchievement("Achievement.Boss.05", 1);
    }

    //craft potion achievement ( DMG / DEF / HP / ACC / CURE )
    public static void TriggerCraftPotion(MiniGameType type)
    {
        // SpeedPotion advances the CURE entries. Types without a case change nothing.
        switch (type)
        {
            case MiniGameType.AccuracyPotion:
                AchievementController.shared().TriggerAchievement("Achievement.Craft.Potion.ACC", 1);
                AchievementController.shared().TriggerAchievement("Achievement.Craft.Potion.ACC.10", 1);

                break;
            case MiniGameType.DamagePotion:
                AchievementController.shared().TriggerAchievement("Achievement.Craft.Potion.DMG", 1);
                AchievementController.shared().TriggerAchievement("Achievement.Craft.Potion.DMG.10", 1);
                break;
            case MiniGameType.HPPotion:
                AchievementController.shared().TriggerAchievement("Achievement.Craft.Potion.HP", 1);
                AchievementController.shared().TriggerAchievement("Achievement.Craft.Potion.HP.10", 1);
                break;
            case MiniGameType.SpeedPotion:
                AchievementController.shared().TriggerAchievement("Achievement.Craft.Potion.CURE", 1);
                AchievementController.shared().TriggerAchievement("Achievement.Craft.Potion.CURE.10", 1);
                break;
            case MiniGameType.DefensePotion:
                AchievementController.shared().TriggerAchievement("Achievement.Craft.Potion.DEF", 1);
                AchievementController.shared().TriggerAchievement("Achievement.Craft.Potion.DEF.10", 1);
                break;
        }
    }

    //craft potion GRADE achievement
    public static void TriggerMinigameReward(int grade)
    {
        // Only grades 0, 1 and 2 count toward an achievement. Any other grade falls through the
        // switch with no effect.
        switch (grade)
        {
            case 0:
                AchievementController.shared().TriggerAchievement("Achievement.Craft.Potion.3.Perfect.05", 1);
                AchievementController.shared().TriggerAchievement("Achievement.Craft.Potion.3.Perfect.50", 1);
                break;
            case 1:
                AchievementController.shared().TriggerAchievement("Achievement.Craft.Potion.2.Great.15", 1);
                break;
            case 2:
                AchievementController.shared().TriggerAchievement("Achievement.Craft.Potion.1.Nice.25", 1);
                break;
        }
        
    }

    //consecutive win
    public static void TriggerWinConsecutive()
    {
        // A win clears the Die.05 progress, so that count only grows across losses with no win
        // between them.
        AchievementController.shared().TriggerAchievement("Achievement.Win.10", 1);
        AchievementController.shared().ResetAchievement("Achievement.Die.05");
    }

    //die
    public static void TriggerLose()
    {
        // A loss clears the Win.10 progress, so that counter only counts wins with no loss between
        // them.
        AchievementController.shared().TriggerAchievement("Achievement.Die.05", 1);
        AchievementController.shared().ResetAchievement("Achievement.Win.10");
        // Only this trigger writes the table back and asks GameManager to save achievement data;
        // the other triggers change progress only in memory.
        AchievementController.shared().Save();
        GameManager.shared().SaveAchievementData();
    }

    //total currency owned
    public static void TriggerCurrencyInTotal_Incremental(int ownedMoney)
    {
        // Adds ownedMoney to all three tier counters, so the caller must pass the newly gained
        // amount, not the running total.
        AchievementController.shared().TriggerAchievement("Achievement.Currency.Owned.Tier01", ownedMoney);
        AchievementController.shared().TriggerAchievement("Achievement.Currency.Owned.Tier02", ownedMoney);
        AchievementController.shared().TriggerAchievement("Achievement.Currency.Owned.Tier03", ownedMoney);
    }

    //touch screen
    public static void TriggerTap()
    {
        AchievementController.shared().TriggerAchievement("Achievement.Game.Tap1",1);

    }
    //unique combo mons
    public static void TriggerUniqueComboPetticle(int value)
    {
        // These achievements take an absolute count through TriggerAchievementSetValue, so calling
        // again with the same value changes nothing, though OnAchievementTriggered still fires for
        // items that are still locked.
        AchievementController.shared().TriggerAchievementSetValue("Achievement.Combo.01", value);
        AchievementController.shared().TriggerAchievementSetValue("Achievement.Combo.05", value);
        AchievementController.shared().TriggerAchievementSetValue("Achievement.Combo.All", value);
    }

    //unique mons collected
    public static void TriggerUniquePetticleOwned(int value)
    {
        AchievementController.shared().TriggerAchievementSetValue("Achievement.Petticle.1", value);
        AchievementController.shared().TriggerAchievementSetValue("Achievement.Petticle.2", value);
        AchievementController.shared().TriggerAchievementSetValue("Achievement.Petticle.3", value);
        AchievementController.shared().TriggerAchievementSetValue("Achievement.Petticle.4", value);
        AchievementController.shared().TriggerAchievementSetValue("Achievement.Petticle.5", value);
        AchievementController.shared().TriggerAchievementSetValue("Achievement.Petticle.All", value);
    }

    //completed bond elements
    public static void TriggerPetticleBondCollection(PetticleBondingType type)
    {
        switch (type)
        {
            case PetticleBondingType.Metabon:
                AchievementController.shared().TriggerAchievement("Achievement.Petticle.Bonding.Metabon.Completed", 1);
                break;
            case PetticleBondingType.Covabon:
                AchievementController.shared().TriggerAchievement("Achievement.Petticle.Bonding.Covabon.Completed", 1);
                break;
            case PetticleBondingType.Iobon:
                AchievementController.shared().TriggerAchievement("Achievement.Petticle.Bonding.Iobon.Completed", 1);
                break;
        }
    }

    //flirt with bery
    public static void TriggerFlirtBery()
    {
        AchievementController.shared().TriggerAchievement("Achievement.FlirtBery", 1);
    }

    //own 99 same mon
    public static void TriggerOwn99SamePetticle(int value)
    {
        AchievementController.shared().TriggerAchievementSetValue("Achievement.SamePetticle.99", value);

    }

    /// <summary>
    /// Serializes the filtered, sorted AllAchievements list under the key "achievements".
    /// </summary>
    public string ToJsonString()
    {
        return JsonConverter.ToJsonString<AchievementItem>("achievements",AllAchievements);
    }


    /// <summary>
    /// Replaces the whole table with the parsed items but does not call Save, so GameManager keeps
    /// its old table until Save runs.
    /// </summary>
    public void FromJsonToData(string json)
    {
        AchievementJsonConverter converter = JsonUtility.FromJson<AchievementJsonConverter>(json);
        this.gameAchievement = JsonConverter.ToHashTable<AchievementItem>(converter.achievements.ToList());
    }

    /// <summary>
    /// Replaces the table the same way FromJsonToData does, but from items already in memory. Here
    /// too, GameManager is not updated until Save.
    /// </summary>
    public void ImportData(AchievementItem[] achievements)
    {
        this.gameAchievement = JsonConverter.ToHashTable<AchievementItem>(achievements.ToList());
    }
    #endregion
}
