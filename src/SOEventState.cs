/*
 * Asset that holds a list of event states. ToString joins the text of each entry with no
 * separator.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Alriria.Core;

[Serializable]
public class SOEventState : ScriptableObject {
	public List<EventState> EventState;

	public override string ToString() {
        string returnStr = string.Empty;

		foreach (EventState item in this.EventState) {
			returnStr += item.ToString();
		} 

		return returnStr;
	}
}
