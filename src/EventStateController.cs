/*
 * Keeps three tables of HUD, tutorial and event states, each keyed by object ID, and answers
 * whether a stored state matches a required one. Load takes the tables from GameManager and Save
 * writes them back. Tables created by Load's fallback, or replaced by FromJsonToData or
 * ImportData, reach GameManager only when Save runs. ToJsonString and FromJsonToData turn all
 * three tables into one JSON string and back.
 */
using System.Collections.Generic;
using Alriria.Core;
using System;
using System.Linq;
using System.Collections;
using UnityEngine;
using SmartLocalization;

public class EventStateController : Singleton<EventStateController>, IJsonify
{

    Hashtable eventState;
    Hashtable hudState;
    Hashtable tutorialState;

	public EventStateController() : base()
	{
		// Construction loads at once, so GameManager.shared() must be usable when this singleton
		// is first created.
		Reset();
	}


    public void Reset()
    {
        Load();
    }

    public void Load()
    {
        eventState = GameManager.shared().GameEventGameState;
        hudState = GameManager.shared().GameHUDState;
        tutorialState = GameManager.shared().GameTutorialState;

        // A missing table becomes an empty one here, and GameManager gets it only through a later
        // Save.
        if (eventState == null)
        {
            eventState = new Hashtable();
        }

        if (hudState == null)
        {
            hudState = new Hashtable();
        }

        if( tutorialState == null)
        {
            tutorialState = new Hashtable();
        }

    }

    public void Save()
    {
        GameManager.shared().GameEventGameState = eventState;
        GameManager.shared().GameHUDState = hudState;
        GameManager.shared().GameTutorialState = tutorialState;
    }

    public void SetHUDState(HUDState hud, bool autoSave = false)
    {
        // The first time an ID is seen, the result of Clone is stored rather than the argument.
        // After that only value is copied onto the stored entry, so other fields of later
        // arguments are not kept.
        if (!hudState.Contains(hud.objectID))
        {
            hudState.Add(hud.objectID, hud.Clone());    //null initialize
        }

        (hudState[hud.objectID] as HUDState).value = hud.value;

        if( autoSave == true)
        {
            Save();
        }
    }

    public Dictionary<string, HUDState> GetHUDState()
    {
        // Builds a fresh Dictionary on each call. Every key must be a string and every value a
        // HUDState, or the casts throw.
        return hudState.Cast<DictionaryEntry>().ToDictionary(x => (string)x.Key, x => (HUDState)x.Value);
    }

    public bool IsHUDStateMeet(HUDState hud)
    {
        // Reads through the shared singleton instance, not this one. It matches only when the ID
        // is stored and the two values are equal.
        var cache = EventStateController.shared().GetHUDState();
        if (cache.ContainsKey(hud.objectID) && cache[hud.objectID].value == hud.value)
        {

            return true;
        }

        return false;
    }

    public void SetTutorialState(TutorialState tutorial, bool autoSave = false)
    {
        // Follows the same pattern as SetHUDState: add a clone once, then overwrite its value.
        if (!tutorialState.Contains(tutorial.objectID))
        {
            tutorialState.Add(tutorial.objectID, tutorial.Clone());    //null initialize
        }

        (tutorialState[tutorial.objectID] as TutorialState).value = tutorial.value;

        if (autoSave == true)
        {
            Save();
        }

    }

    public Dictionary<string, TutorialState> GetTutorialState()
    {
        return tutorialState.Cast<DictionaryEntry>().ToDictionary(x => (string)x.Key, x => (TutorialState)x.Value);
    }

    public bool IsTutorialStateMeet(TutorialState tutorial)
    {
        var cache = GetTutorialState();
        if (cache.ContainsKey(tutorial.objectID) && cache[tutorial.objectID].value == tutorial.value)
        {

            return true;
        }

        return false;
    }

    public void SetEventState(EventState evt, bool autoSave = false)
    {
        if (!eventState.Contains(evt.objectID))
        {
            eventState.Add(evt.objectID, evt.Clone());    //null initialize
        }

        (eventState[evt.objectID] as EventState).value = evt.value;

        if( autoSave == true)
        {
            Save();
        }


    }
    public Dictionary<string, EventState> GetEventState()
    {
        return eventState.Cast<DictionaryEntry>().ToDictionary(x => (string)x.Key, x => (EventState)x.Value);
    }

    public bool IsEventStateMeet(EventState requirementState)
    {
        var cache = EventStateController.shared().GetEventState();
        // For example, a requirement with value false on an ID that was never set passes, and one
        // with value true fails. Once the ID is stored, only an equal value passes.
        if (cache.ContainsKey(requirementState.objectID))
        {
            if( cache[requirementState.objectID].value == requirementState.value)
            {
                return true;
            }
        }
        else
        {
            // condition is not meet because of there is no value stored
            // but it will return true if we are checking if to execute quest with no event condition triggered
            // (for example, to trigger quest with event false)

            if (requirementState.value == false)
            {
                return true;
            }


        }

        return false;
    }

    public override string ToString()
    {
        string statusMessage = "---HUD STATE---\n";

        // Entries are appended back to back after each header. Any line breaks between them come
        // from the state types' own ToString.
        foreach (DictionaryEntry hud in hudState)
        {
            statusMessage += hud.Value.ToString();
        }

        statusMessage += "---TUTORIAL STATE---\n";
        foreach (DictionaryEntry tut in tutorialState)
        {
            statusMessage += tut.Value.ToString();
        }

        statusMessage += "---GAME STATE---\n";
        foreach (DictionaryEntry evt in eventState)
        {
            statusMessage += evt.Value.ToString();
        }


        return statusMessage;
    }


    /// <summary>
    /// Casts every value to T and throws if an entry is another type. The order follows the
    /// Hashtable's enumeration, which need not match insertion order.
    /// </summary>
    public List<T> AllStateList<T>(Hashtable states)
    {
        var list = new List<T>();

        foreach(DictionaryEntry entry in states)
        {

            list.Add((T)entry.Value);
        }

        return list;
    } 

    public string ToJsonString()
    {
        string hudJSON = JsonConverter.ToJsonString("hud_states", this.AllStateList<HUDState>(hudState));
        string eventJSON = JsonConverter.ToJsonString("event_states", this.AllStateList<EventState>(eventState));
        string tutorialJSON = JsonConverter.ToJsonString("tutorial_states", this.AllStateList<TutorialState>(tutorialState));
        // Each table is serialized under its own key, and JsonConverter.MergeJson combines the
        // three fragments into one string.
        string temp = JsonConverter.MergeJson( new string[] { hudJSON, eventJSON, tutorialJSON });

        return temp;

    }

    public void FromJsonToData(string json)
    {
        
        // Expects the keys written by ToJsonString. All three tables are replaced outright, not
        // merged, and nothing goes to GameManager until Save.
        GameStateJsonConverter jsonData = JsonUtility.FromJson<GameStateJsonConverter>(json);

        hudState = JsonConverter.ToHashTable<HUDState>(jsonData.hud_states.ToList());
        eventState = JsonConverter.ToHashTable<EventState>(jsonData.event_states.ToList());
        tutorialState = JsonConverter.ToHashTable<TutorialState>(jsonData.tutorial_states.ToList());
    }

    public void ImportData( HUDState[] hud_states, EventState[] event_states, TutorialState[] tutorial_states)
    {
        // Replaces the tables the same way FromJsonToData does. A null array makes ToList throw.
        hudState = JsonConverter.ToHashTable<HUDState>(hud_states.ToList());
        eventState = JsonConverter.ToHashTable<EventState>(event_states.ToList());
        tutorialState = JsonConverter.ToHashTable<TutorialState>(tutorial_states.ToList());
    }
 

}
