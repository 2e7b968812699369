using UnityEngine;
using Alriria.Core;

// State Trigger
// Changing the state of the game according to selected
// e.g: Unlock hidden object, changing map FOW, etc

public class StateTrigger : MonoBehaviour {
	public SOEventState eventState;
	public SOStateRequirement stateRequirement;
	
	public virtual void Trigger(bool force = false) {
		if (eventState == null) {
			return;
		}

		// force bypasses the requirement. With none set, every call applies all listed event
		// states in order.
		if (force || stateRequirement == null || stateRequirement.isGameStateMeet()) {
			foreach (EventState state in eventState.EventState) {
				Singleton<EventStateController>.shared().SetEventState(state, false);
			}
		}
	}
}
