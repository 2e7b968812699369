/*
 * Calls the inherited Trigger(false) when a Player-tagged collider enters, and again on each
 * physics step it stays inside.
 */
using UnityEngine;

[RequireComponent( typeof(Collider) )]
public class AreaStateTrigger : StateTrigger {

	public void OnTriggerEnter(Collider col) {
		if (col.tag == "Player") {
			Trigger( false );
		}
	}

	public void OnTriggerStay(Collider col) {
		if (col.tag == "Player") {
			OnTriggerEnter( col );
		}
	}
}
