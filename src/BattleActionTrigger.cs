/*
 * Runs scripted battle actions picked by turn index or after the battle, where each action is a
 * set of flags and only TutorialImage is acted on here. It starts the tutorial on the sibling
 * BattleTutorialList and reports the tutorial's end through onBattleActionDone. The private
 * helpers fire sibling state triggers or quest suppliers whose requirement matches a given state.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleActionTrigger : MonoBehaviour {

	public List<BattleActionType> batttleActions;
	public List<BattleActionType> afterBatttleActions;

	public delegate void BattleActionTriggerDelegate(BattleActionTrigger sender);

	public event BattleActionTriggerDelegate onBattleActionDone;

	/// <summary>
	/// Returns false once turn reaches the list length (three entries and turn 3 gives false), so
	/// callers can tell the scripted turns are used up.
	/// </summary>
	public bool DoAction(int turn)
	{
		if (turn >= batttleActions.Count) {
			return false;
		}
		DoAction (batttleActions [turn]);
		return true;
	}

	public void DoAfterBattleAction()
	{
		foreach (BattleActionType action in afterBatttleActions) {
			DoAction (action);
		}
	}

	void DoAction (BattleActionType actions)
	{
		// A bit test, so TutorialImage fires even when combined with other flags; the handler is
		// attached before loading so an end raised during loading still reaches it.
		if ((actions & BattleActionType.TutorialImage) == BattleActionType.TutorialImage) {
			if (GetComponent<BattleTutorialList> () != null) {
				GetComponent<BattleTutorialList> ().onTutorialEnded += HandleonTutorialEnded;
				GetComponent<BattleTutorialList> ().LoadTutorialList ();
			}
		}
	}

	void HandleonTutorialEnded (BattleTutorialList sender)
	{
		if (onBattleActionDone != null) {
			onBattleActionDone (this);
		}
		// Detaching here means each attached handler reports once.
		GetComponent<BattleTutorialList> ().onTutorialEnded -= HandleonTutorialEnded;
	}


	void PickEventState(SOStateRequirement state)
	{
		List<StateTrigger> states = new List<StateTrigger> (gameObject.GetComponents<StateTrigger> ());
		foreach (StateTrigger item in states) {
			if (item.stateRequirement == state) {
				item.Trigger (false);
			}
		}
	}

	void PickQuest(SOStateRequirement state)
	{
		List<QuestSupplier> quests = new List<QuestSupplier> (gameObject.GetComponents<QuestSupplier> ());
		foreach (QuestSupplier item in quests) {
			if (item.stateRequirement == state) {
				item.TakeQuest (false);
			}
		}
	}

	void DeliverQuest(SOStateRequirement state)
	{
		List<QuestSupplier> quests = new List<QuestSupplier> (gameObject.GetComponents<QuestSupplier> ());
		foreach (QuestSupplier item in quests) {
			if (item.stateRequirement == state) {
				item.DeliverQuest ();
			}
		}
	}
}
