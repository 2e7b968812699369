using UnityEngine;
using System;

// Supplies the apparatus script to the nearby object

public class TracingSupplier : MonoBehaviour {

	[NonSerialized]
	public ApparatusItem apparatusItem;
	
	// Open apparatus
	public void OpenTracer() {
		// Open window
		Alriria.Core.SingletonMonoBehaviour<UIGeneralManager>.shared().ShowApparatusWindow(true);
	}

	/// <summary>
	/// Returns false until apparatusItem is set from code. It is not serialized, so the inspector
	/// cannot set it.
	/// </summary>
	public bool Trace() {
		if (apparatusItem == null) {
			return false;
		}

		return true;
	}

}
