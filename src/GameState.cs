/*
 * Defines serializable state records: a trigger bundle holding event and quest state, and three
 * flag records that each pair an enum value with a boolean. EventState, TutorialState and HUDState
 * share one shape. The enum's name is the objectID, Clone copies both fields, and ToString gives
 * one checklist line.
 */
using UnityEngine;



using Alriria.Core;
using Alriria.Core.IO;
using SmartLocalization;

[System.Serializable]
public class GameStateModel
{
	public GameStateTriggerType trigger;
	public EventState eventState;
	public QuestState questState;
}

[System.Serializable]
public class EventState : ISaveableDataObject
{
	public EventStateType state;
	public bool value;

	public EventState(EventStateType state, bool val)
	{
		this.state = state;
		this.value = val;
	}

	/// <summary>
	/// Because the ID comes from the enum name, records for the same state share an ID whatever
	/// their flag.
	/// </summary>
	public string objectID
	{
		get
		{
			return this.state.ToString();
		}
	}
	
	/// <summary>
	/// Copying the two fields is enough because both are value types.
	/// </summary>
	public EventState Clone()
    {
		EventState e = new EventState(this.state, this.value);
		return e;
    }

    public override string ToString()
    {
        string s = "";
        // A line reads "[V]" or "[ ]", then a tab, the state name and a newline.
        s+= this.value ? "[V]" : "[ ]";
		s += "\t" + state.ToString() + "\n";
        return s;
    }
}

[System.Serializable]
public class TutorialState : ISaveableDataObject
{
	public TutorialType state;
	public bool value;

	/// <summary>
	/// A parameterless call yields Tutorial_None set to true.
	/// </summary>
	public TutorialState() : this(TutorialType.Tutorial_None, true)
	{
	}

	public TutorialState(TutorialType state, bool val)
	{
		this.state = state;
		this.value = val;
	}

	public string objectID
	{
		get
		{
			return this.state.ToString();
		}
	}
	
	public TutorialState Clone()
    {
		TutorialState e = new TutorialState(this.state, this.value);
		return e;
    }

    public override string ToString()
    {
        string s = "";
        s+= this.value ? "[V]" : "[ ]";
		s += "\t" + state.ToString() + "\n";
        return s;
    }
}

[System.Serializable]
public class HUDState : ISaveableDataObject
{
	public HUDType state;
	public bool value;

	/// <summary>
	/// A parameterless call yields HUD_Inventory set to true.
	/// </summary>
	public HUDState() : this(HUDType.HUD_Inventory, true)
	{
	}

	public HUDState(HUDType state, bool val)
	{
		this.state = state;
		this.value = val;
	}

	public string objectID
	{
		get
		{
			return this.state.ToString();
		}
	}
	
	public HUDState Clone()
    {
		HUDState e = new HUDState(this.state, this.value);
		return e;
    }

    public override string ToString()
    {
        string s = "";
        s+= this.value ? "[V]" : "[ ]";
		s += "\t" + state.ToString() + "\n";
        return s;
    }
}

[System.Serializable]
public class QuestState
{
	public SOQuest quest;
	public QuestStateType state;
}
