/*
 * Serializable record pairing an acting battle object, its target and action.
 */
using UnityEngine;

[System.Serializable]
public class ActionDetail
{
	public GameObject battleObject;
	public GameObject targetObject;
	public BattleAction battleAction;
}
