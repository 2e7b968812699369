/*
 * One timed story step: StoryManager calls selectedMethod on controller with paramObj once its
 * timer reaches timeline, and drops the step unrun when isActive is false.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StoryObjectModel {
	public TabGrouping tabGroup;
	public float timeline;
	public int selectedMethodIndex;
	public string selectedMethodKey;
	public string selectedMethod;
	public string objectReferencesName;
	public bool isActive = true;
	public StoryObjectController controller;
	public List< StoryObjectParameter > paramObj;

}
