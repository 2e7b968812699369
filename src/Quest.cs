/*
 * Tracks one quest's state and per-mission progress counts, keyed by each mission target's
 * objectID and checked against the mission list of a lazily loaded SOQuest asset. Callers update
 * counts with SetAmount or AddAmount, and progress is the share of missions whose count reaches
 * targetAmount. Before saving, PrepareForSave copies the dictionary into the serializable
 * questProgress array. After loading, SetupOnLoad rebuilds the dictionary from that array, so the
 * two calls must bracket serialization.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SmartLocalization;

[System.Serializable]
public class Quest : ISaveableDataObject
{
    /// <summary>
    /// Not serialized, so after loading it is null until the SOQuest property reloads it.
    /// </summary>
    [NonSerialized]
    private SOQuest soQuest;

    public string questID;
    public QuestStateType questState;
    /// <summary>
    /// Filled only by PrepareForSave, so it stays null for a new quest until then.
    /// </summary>
    public QuestProgress[] questProgress;

    // RUNTIME VARIABLES
    private Dictionary<string, int> amount;

    public Quest(SOQuest pSOQuest)
    {
        soQuest = pSOQuest;
        questID = pSOQuest.objectID;
        questState = QuestStateType.InProgress;
        amount = new Dictionary<string, int>();
    }

    public string objectID
    {
        get { return questID; }
    }

    public SOQuest SOQuest
    {
        get
        {
            if(soQuest == null)
            {
                // Loads the asset named by questID from Resources; if none is found the field
                // stays null and the load is retried on the next access.
                soQuest = Resources.Load<SOQuest>("GameAsset/QuestList/" + questID);
            }

            return soQuest;
        }
    }

    // PUBLIC
    public void SetAmount(QuestMission pQuestMission, int pAmount)
    {
        // Missions that share the same target objectID share one count.
        amount[pQuestMission.targetObject.objectID] = pAmount;
    }

    public void AddAmount(QuestMission pQuestMission, int pAmount)
    {
        // A target that was never set counts up from 0.
        int currentAmount = 0;

        if(amount.ContainsKey(pQuestMission.targetObject.objectID))
        {
            currentAmount = amount[pQuestMission.targetObject.objectID];
        }

        currentAmount += pAmount;
        amount[pQuestMission.targetObject.objectID] = currentAmount;
    }

    public int GetAmount(QuestMission pQuestMission)
    {
        int ret = 0;

        if (amount.ContainsKey(pQuestMission.targetObject.objectID))
        {
            ret = amount[pQuestMission.targetObject.objectID];
        }

        return ret;
    }

    public bool IsMissionTargetAchieved(QuestMission pQuestMission)
    {
        bool ret = false;

        if(GetAmount(pQuestMission) >= pQuestMission.targetAmount)
        {
            ret = true;
        }
            
        return ret;
    }

    public float GetQuestMissionProgress()
    {
        int total = SOQuest.questMission.Count;
        int progressAmount = 0;

        foreach(QuestMission i in SOQuest.questMission)
        {
            if(IsMissionTargetAchieved(i))
            {
                progressAmount++;
            }
        }

        // Example: 2 of 3 missions achieved gives 0.6667; with no missions, 0f/0f yields NaN.
        float ret = ((float)progressAmount)/((float)total);
        return ret;
    }

    public override string ToString()
    {
        string ret = string.Empty;

        // The percentage is the progress fraction times 100; finished quests return only this
        // header line.
        ret += " <b> " + questID + " " + GetQuestState() + "</b> " + (GetQuestMissionProgress()*100).ToString() + "%\n";

        if(questState == QuestStateType.Finished)
        {
            return ret;
        }

        foreach (QuestMission i in SOQuest.questMission)
        {
            string openParenthesis = "- ";
            // missionDetail is a localization key resolved through the SmartLocalization
            // LanguageManager.
            string item = LanguageManager.Instance.GetTextValue(i.missionDetail);
            string closeParenthesis = " (" + GetAmount(i) + "/" + i.targetAmount + ")";

            ret += openParenthesis + item + closeParenthesis + "\n"; 
        }

        ret += "\n";

        return ret;
    }

    public string GetQuestState()
    {
        string ret = string.Empty;

        // Any state not listed here yields an empty string.
        switch(questState)
        {
            case QuestStateType.Taken: ret = "Taken"; break;
            case QuestStateType.NotTaken: ret = "Not Taken"; break;
            case QuestStateType.Completed: ret = "Completed"; break;
            case QuestStateType.Finished: ret = "Finished"; break;
            case QuestStateType.InProgress: ret = "In Progress"; break;
            case QuestStateType.NotFinished: ret = "Not Finished"; break;
        }

        return ret;
    }

    // ISaveableDataObject implementation

    public void PrepareForSave()
    {
        List<QuestProgress> tempQuestProgress = new List<QuestProgress>();

        foreach(KeyValuePair<string, int> i in amount)
        {
            tempQuestProgress.Add(new QuestProgress(i.Key, i.Value));
        }

        questProgress = tempQuestProgress.ToArray();
    }

    public void SetupOnLoad()
    {
        amount = new Dictionary<string, int>();

        foreach(QuestProgress i in questProgress)
        {
            // Requires questProgress to be non-null; a repeated key keeps its last value.
            amount[i.key] = i.target;
        }
    }
}
