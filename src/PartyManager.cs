/*
 * Holds party members in a Hashtable keyed by creature objectID, with BaseCreatureModel values,
 * loaded from and saved to GameManager.GameParty. Adding a member saves at once, and an ID already
 * present is ignored. JSON covers only the hero stored under the key Actor.MB.Roub, written as
 * "roub". Importing replaces the whole table with that one member.
 */
using System.Collections;
using Alriria.Core;
using UnityEngine;

public class PartyManager : Singleton<PartyManager>, IJsonify
{
    private Hashtable partyStats;

    public PartyManager() 
    {
        Reset();
    }

    public void Reset()
    {
        Load();
    }

    public void Load()
    {
        partyStats = GameManager.shared().GameParty;
        if(partyStats == null)
        {
            partyStats = new Hashtable();
        }
    }

    public void Save()
    {
        GameManager.shared().GameParty = partyStats;
    }

    /// <summary>
    /// Builds a new PlayerCreatureModel from the asset only when the objectID is not yet in the
    /// table.
    /// </summary>
    public void AddMemberToParty(SOCreature soCreature)
    {
        if(!partyStats.ContainsKey(soCreature.objectID))
        {
            var model = new PlayerCreatureModel(soCreature);
            partyStats.Add(soCreature.objectID, model);
            Save();
        }
    }

    public void AddMemberToParty(BaseCreatureModel pCharStat)
    {
        if(!partyStats.ContainsKey(pCharStat.SOCreature.objectID))
        {
            partyStats.Add(pCharStat.SOCreature.objectID, pCharStat);
            Save();
        }
    }

    /// <summary>
    /// If the hero is absent, loads the asset from Resources using the key as the file name under
    /// GameAsset/CreatureList and adds it, which also saves the party.
    /// </summary>
    public PlayerCreatureModel GetRoubStatistic()
    {
        // populate roub first, if not exist
        var key = "Actor.MB.Roub";
        if(Singleton<PartyManager>.shared().GetMemberStatistic(key) == null)
        {
            var asset = Resources.Load("GameAsset/CreatureList/"+key) as HeroCreature;
            Singleton<PartyManager>.shared().AddMemberToParty(asset);
        }

        return Singleton<PartyManager>.shared().GetMemberStatistic(key) as PlayerCreatureModel;
    }

    public BaseCreatureModel GetMemberStatistic(string key)
    {
        // Gives null for a missing key, or for a value that is not a BaseCreatureModel.
        var entry = partyStats[key] as BaseCreatureModel;
        return entry;
    }

    public override string ToString()
    {
        var s = "---PARTY---\n";
        foreach(DictionaryEntry entry in partyStats)
        {
            var value = entry.Value as BaseCreatureModel;
            s += value.ToString();
        }
        return s;
    }

    /// <summary>
    /// Every member gets the same amount, followed by a single save.
    /// </summary>
    public void AddExperience(int exp)
    {
        foreach(DictionaryEntry entry in partyStats)
        {
            var model = entry.Value as PlayerCreatureModel;
            model.Experience += exp;
        }
        Save();
    }

    #region JSON
    public string ToJsonString()
    {
        // The JSON is built before RefreshData runs, so the string holds the values from before
        // the refresh.
        var roub = JsonConverter.ToJsonString("roub", GetRoubStatistic());
        // update stats
        GetRoubStatistic().RefreshData();
        return roub;
    }

    public void FromJsonToData(string json)
    {
        var data= JsonUtility.FromJson<PartyMemberJsonConverter>(json);
        partyStats = new Hashtable();
        // Through AddMemberToParty the new one-member table is also saved to GameManager.
        AddMemberToParty(data.roub as BaseCreatureModel);
    }

    public void ImportData(PlayerCreatureModel roub)
    {
        partyStats = new Hashtable();
        AddMemberToParty(roub as BaseCreatureModel);
    }
    #endregion

}
