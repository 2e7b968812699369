/*
 * One-shot pickup: when a Player-tagged collider enters, it gives every cached ItemSupplier's
 * item, plays one pickup sound, starts an attached dialog, sets the configured event states and
 * then destroys its own GameObject.
 */
using UnityEngine;
using Alriria.Core;
using System.Collections.Generic;

[RequireComponent( typeof(SphereCollider) ) , RequireComponent( typeof(ItemSupplier) )]
public class ItemPickerTrigger : MonoBehaviour {
	
	public SOEventState eventState;

	private List< ItemSupplier > _suppliers;

	void Awake() {
		this._suppliers = new List< ItemSupplier >();
		// GetComponentsInChildren also returns suppliers on this object itself, and
		// RequireComponent guarantees at least one there.
		foreach( var _itemSupplier in GetComponentsInChildren< ItemSupplier >() ) {
			this._suppliers.Add( _itemSupplier );
		}
	}

	public void TriggerState() {
		if ( eventState != null ) {
			foreach( var state in eventState.EventState )
				Singleton< EventStateController >.shared().SetEventState(state, false);
		}
	}

	public void TakeItems() {
		
		bool sound = false;
		
		foreach( var itemSupplier in this._suppliers ) {

			itemSupplier.TakeItem();
			// Only the first supplier in the list plays its clip, so several suppliers give one
			// sound; if that supplier has no clip, none plays.
			if(sound == false) {
				sound = true;
				itemSupplier.PlayAudio();
			}
		}
	}

	public void OnTriggerEnter(Collider col) {
		if (col.tag == "Player") {
            TakeItems ();
			TriggerDialog() ;
			TriggerState ();
			// Destroy comes last so the other calls still run on a live object; Unity removes it
			// at the end of the frame.
			Destroy ();
		}
	}
	
	private void TriggerDialog() {
		DialogTrigger trigger = null;
		if( trigger = this.GetComponent< DialogTrigger > () )
			trigger.Talk();

	}

	private void Destroy() {
		Destroy (this.gameObject);
	}
}
