/*
 * A serializable snapshot of the whole save. Populate asks each singleton controller for its JSON
 * fragment, merges the fragments with a date_time stamp and parses the result into this class with
 * JsonUtility, so each field name must equal the key its controller writes. ExportToJsonString
 * rebuilds JSON from the fields. ImportToDatabase hands each field back to the singleton that owns
 * it and then saves. The small classes at the end give the shapes that single fragments are parsed
 * into.
 */
#region

using System;
using Alriria.Core;
using UnityEngine.Serialization;

#endregion

[Serializable]
public class JsonGameData
{
    public AchievementItem[] achievements;
    public Currency currency;
    public HUDState[] hud_states;
    public EventState[] event_states;
    public TutorialState[] tutorial_states;
    public InventoryItem[] inventories;
    /// <summary>
    /// Filled from the player_position key that MiscGameDataManager.ToJsonString writes; roub comes
    /// from the key PartyManager.ToJsonString writes.
    /// </summary>
    public GameDataModel player_position;
    public PlayerCreatureModel roub;
    public PetticleItem[] petticles;
    public EquippedPetticleContainer equipped_petticles;
    public string[] combo_petticles;
    public Quest[] quests;
    /// <summary>
    /// Kept as text made by DateTime.Now.ToString("G"), so its layout follows the current culture.
    /// </summary>
    public string date_time;

    public static JsonGameData Populate() {
        return UnityEngine.JsonUtility.FromJson<JsonGameData>(PopulateJsonString());
    }

    /// <summary>
    /// Reads the live state of every singleton on each call. PartyManager's part may also add the
    /// hero to the party if it is missing, so calling this can change party state.
    /// </summary>
    public static string PopulateJsonString() {
        return JsonConverter.MergeJson(
            Singleton<InventoryController>.shared().ToJsonString(),
            Singleton<PetticleManager>.shared().ToJsonString(),
            Singleton<QuestController>.shared().ToJsonString(),
            Singleton<EventStateController>.shared().ToJsonString(),
            Singleton<AchievementController>.shared().ToJsonString(),
            Singleton<CurrencyController>.shared().ToJsonString(),
            Singleton<MiscGameDataManager>.shared().ToJsonString(),
            Singleton<PartyManager>.shared().ToJsonString(),
            JsonConverter.ToJsonString("date_time", DateTime.Now.ToString("G"))
        );
    }

    /// <summary>
    /// Each key string must equal its field name, so the output can be parsed back into this class
    /// by JsonUtility.
    /// </summary>
    public string ExportToJsonString() {
        return JsonConverter.MergeJson(
            // Item
            JsonConverter.ToJsonString("inventories", inventories),
            // Petticle
            JsonConverter.ToJsonString("petticles", petticles),
            JsonConverter.ToJsonString("equipped_petticles", equipped_petticles),
            JsonConverter.ToJsonString("combo_petticles", combo_petticles),
            // Quests
            JsonConverter.ToJsonString("quests", quests),
            // EventState
            JsonConverter.ToJsonString("hud_states", hud_states),
            JsonConverter.ToJsonString("event_states", event_states),
            JsonConverter.ToJsonString("tutorial_states", tutorial_states),
            JsonConverter.ToJsonString("achievements", achievements),
            // Currency
            JsonConverter.ToJsonString("currency", currency),
            // MiscGameData
            JsonConverter.ToJsonString("player_position", player_position),
            // PartyMember
            JsonConverter.ToJsonString("roub", roub),
            // Date & Time
            JsonConverter.ToJsonString("date_time", date_time)
        );
    }

    /// <summary>
    /// The game is saved only after every singleton has received its slice, so the save reflects
    /// all imported values together.
    /// </summary>
    public void ImportToDatabase() {
        Singleton<InventoryController>.shared().ImportData(inventories);
        Singleton<PetticleManager>.shared().ImportData(petticles, equipped_petticles, combo_petticles);
        Singleton<QuestController>.shared().ImportData(quests);
        Singleton<EventStateController>.shared().ImportData(hud_states, event_states, tutorial_states);
        Singleton<AchievementController>.shared().ImportData(achievements);
        Singleton<CurrencyController>.shared().ImportData(currency);
        // MiscGameDataManager turns a position with an empty scene into null here.
        Singleton<MiscGameDataManager>.shared().ImportData(player_position);
        // PartyManager discards the current party and keeps only this member.
        Singleton<PartyManager>.shared().ImportData(roub);
        GameHelper.SaveGame();
    }

    /// <summary>
    /// Returns "--" when any of the checked arrays or the equipped container is null. Currency,
    /// roub, player_position, combo_petticles and date_time are not checked.
    /// </summary>
    public override string ToString() {
        var s = string.Empty;
        if (achievements == null ||
            hud_states == null ||
            event_states == null ||
            tutorial_states == null ||
            inventories == null ||
            petticles == null ||
            equipped_petticles == null ||
            quests == null) {
            return "--";
        }
        s += "achievement count : " + achievements.Length + "\n";
        s += "HUDState count : " + hud_states.Length + "\n";
        s += "EventState count : " + event_states.Length + "\n";
        s += "TutorialState count : " + tutorial_states.Length + "\n";
        s += "InventoryItem count : " + inventories.Length + "\n";
        s += "PetticleItem count : " + petticles.Length + "\n";
        // toPetticleList always gives seven, and the call also nulls any equipped slot reporting
        // isNull(), so building this string changes equipped_petticles.
        s += "PetticleItem count : " + equipped_petticles.toPetticleList().Count + "\n";
        s += "Quest count : " + quests.Length + "\n";
        return s;
    }
}

/// <summary>
/// Each field name is the key its JSON fragment uses, which lets JsonUtility.FromJson pick that key
/// out of a fragment.
/// </summary>
public class MiscGameDataJsonConverter
{
    public GameDataModel player_position;
}

public class PartyMemberJsonConverter
{
    public PlayerCreatureModel roub;
}

public class PetticleJsonConverter
{
    public PetticleItem[] petticles;
    public EquippedPetticleContainer equipped_petticles;
    public string[] combo_petticles;
}

public class QuestJsonConverter
{
    public Quest[] quests;
}
