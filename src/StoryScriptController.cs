/*
 * Holds a story's ordered action list, which StoryManager.Play copies into its queue and runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StoryScriptController : MonoBehaviour {

	[NonSerialized]
	public List< CustomColor > colorFilterList;
	public bool isDebug;

	[BitMask(typeof( TabGrouping ))]
	public TabGrouping show;

	public List<StoryObjectModel> objectActions;

}
