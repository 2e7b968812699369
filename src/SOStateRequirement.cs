/*
 * Checks whether every condition in StateRequirement holds against saved game state. Each entry
 * goes by trigger type to a quest check or an event check, which read the shared QuestController
 * or EventStateController. The results are ANDed, so an empty list passes.
 */
using System.Collections.Generic;
using UnityEngine;
using Alriria.Core;

[System.Serializable]
public class SOStateRequirement : ScriptableObject {

    public List<GameStateModel> StateRequirement;

    public bool isGameStateMeet()
    {
        bool isMeet = true;

        // Entries with any other trigger type are skipped. Once isMeet is false, && stops the
        // later checks from running.
        foreach( GameStateModel requirementState in StateRequirement )
        {
			switch(requirementState.trigger) {
				case GameStateTriggerType.QuestState : 
					isMeet = isMeet && isQuestStateMeet( requirementState );

				break;
				case GameStateTriggerType.EventState :
					isMeet = isMeet && isEventStateMeet( requirementState );

				break;
			}
        }

        return isMeet;
    }

	protected bool isEventStateMeet( GameStateModel requirementState ) {
		

		Dictionary<string, EventState> savedEventState = EventStateController.shared().GetEventState();

		// An event that was never saved counts as false, so it meets a requirement for false. A
		// saved event must match the required value.
		if(savedEventState.ContainsKey( requirementState.eventState.objectID )) {
			if(savedEventState[ requirementState.eventState.objectID ].value == requirementState.eventState.value)
				return true;
		}
		else if(!requirementState.eventState.value) 
			return true;	

		return false;
	}

    protected bool isQuestStateMeet( GameStateModel requirementState )
    {
        QuestStateType savedQuestState = QuestController.shared().GetQuestState(requirementState.questState.quest);
            
        bool isMeet = false;

        // A NotTaken requirement is met by a saved Taken, InProgress, Completed or Finished state,
        // but not by NotTaken.
        if (requirementState.questState.state == QuestStateType.NotTaken)
        {
            switch (savedQuestState)
            {
                case QuestStateType.Taken:isMeet = true;
                break;
                case QuestStateType.Completed: isMeet = true;
                break;
                case QuestStateType.Finished: isMeet = true;
                break;
                case QuestStateType.InProgress: isMeet = true;
                break;
                case QuestStateType.NotTaken: isMeet = false;
                break;
                default: isMeet = false;
                break;
            }
        }
        else if (requirementState.questState.state == QuestStateType.NotFinished)
        {
            switch (savedQuestState)
            {
                case QuestStateType.Taken: isMeet = true;
                break;
                case QuestStateType.Completed: isMeet = true;
                break;
                case QuestStateType.Finished: isMeet = false;
                break;
                case QuestStateType.InProgress: isMeet = true;
                break;
                case QuestStateType.NotTaken: isMeet = true;
                break;
                default: isMeet = false;
                break;
            }
        }
        else
        {
            // Any other required state must equal the saved state exactly.
            if (savedQuestState == requirementState.questState.state)
            {
                isMeet = true;
            }
        }

        return isMeet;
    }
}
