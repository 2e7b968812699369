using UnityEngine;

/// <summary>
/// Kinds of outcome a battle action can show, including notifications that are not attacks.
/// </summary>
public enum BattleAction
{
	Normal, CriticalHit, Missed, Dodged, Skill, Miracle, NotificationDamage, NotificationHeal, NotificationOther
};

[System.Serializable]
public class ActionDetail
{
	public GameObject battleObject;
	public GameObject targetObject;
	public BattleAction battleAction;
}
