using UnityEngine;
using System;
using Alriria.Core;
using System.Collections.Generic;
using SmartLocalization;

/// <summary>
/// Skill definition. skillTriggerChances is parsed differently depending on skillTriggerType.
/// </summary>
[Serializable]
public class SOSkill : BaseObject {

	/// <summary>
	/// The skill name ID.
	/// </summary>
	public string skillNameID;

	/// <summary>
	/// The skill level.
	/// </summary>
	public int skillLv;

	/// <summary>
	/// The skill description ID.
	/// </summary>
	public string skillDescID;

	/// <summary>
	/// The active skill description ID.
	/// </summary>
	public string activeSkillDescID;

	/// <summary>
	/// The passive skill description ID.
	/// </summary>
	public string passiveSkillDescID;

	/// <summary>
	/// The type of the skill.
	/// </summary>
	public SkillType skillType;

	/// <summary>
	/// The skill modifier.
	/// </summary>
	public AttributeType skillModifier;

	/// <summary>
	/// The skill value type.
	/// </summary>
	public AttributeValueType skillValueType;

	/// <summary>
	/// The skill value.
	/// </summary>
	public float skillValue;

	/// <summary>
	/// The secondary skill value type.
	/// </summary>
	public AttributeValueType skillValueType2;

	/// <summary>
	/// The secondary skill value.
	/// </summary>
	public float skillValue2;
	
	/// <summary>
	/// In how many seconds of skill will last.
	/// </summary>
	public float skillDuration;
	
	/// <summary>
	/// In how many seconds does the skill will be triggered while skill is ongoing.
	/// </summary>
	public float skillInterval;
	
	/// <summary>
	/// The skill trigger type.
	/// </summary>
	public SkillTriggerType skillTriggerType;
	
	/// <summary>
	/// The skill trigger chances.
	/// skillTriggerChances should contain values : 
	/// If -- SkillTriggerType.Occurences -- "5/8" (5 occurences in 8 chances)
	/// else write value of "percent chance of trigger"
	/// </summary>
	public string skillTriggerChances;
	

	/// <summary>
	/// The skill target type.
	/// </summary>
	public SkillTargetType skillTargetType;
	
	/// <summary>
	/// Whether to negate next normal attack.
	/// </summary>
	public bool negateNormalAttack = false;
	
	/// <summary>
	/// The skill sprite icon.
	/// </summary>
	public Sprite skillSpriteIcon = null;
	
	/// <summary>
	/// The skill battle VFX set.
	/// </summary>
	public BattleVfxSet skillBattleVfxSet = null;
	
	/// <summary>
	/// The skill SFX.
	/// </summary>
	public AudioClip skillSFX = null;

	/// <summary>
	/// The passive skills.
	/// </summary>
	public List<AttributeModifier> passiveSkills;

	public string GetSkillName() {
		return LanguageManager.Instance.GetTextValue(skillNameID);
	}

	public string GetSkillDescription() {
		return LanguageManager.Instance.GetTextValue(skillDescID);
	}
	
	/// <summary>
	/// For Occurences, returns the number before the slash. For example, "5/8" gives 5. Every other
	/// trigger type returns 1. Throws FormatException when that part is not an integer, and throws
	/// when skillTriggerChances is null.
	/// </summary>
	public int GetOccurenceValue() {
		if (skillTriggerType == SkillTriggerType.Occurences) {
			string[] values = skillTriggerChances.Split(new char[]{'/'});
			// Split always returns at least one element, so with Occurences a string without a
			// slash such as "5" still returns 5.
			if (values.Length >= 1) {
				return int.Parse(values[0]);
			}
		}
		
		return 1;
	}
	
	/// <summary>
	/// For Occurences, returns the number after the slash. For example, "5/8" gives 8. Without a
	/// slash, or for any other trigger type, it returns 1.
	/// </summary>
	public int GetOccurenceMaxValue() {
		if (skillTriggerType == SkillTriggerType.Occurences) {
			string[] values = skillTriggerChances.Split(new char[]{'/'});
			if (values.Length >= 2) {
				return int.Parse(values[1]);
			}
		}
		
		return 1;
	}

	/// Gets the generic ID. The ID of skill can be used to search other skill level based on this skill to generate synthesized id.
	/// <returns>The generic ID.</returns>
	public string GetGenericID() {
		// Drops the last four characters of the ID to get the skill's base ID across levels. The
		// ID must be at least four characters long.
		return objectID.Substring(0, objectID.Length - 4);
	}

}
