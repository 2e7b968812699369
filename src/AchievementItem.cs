/*
 * Holds one achievement's saved progress. Only the ID and counter are serialized, and the
 * definition asset with its target is reloaded from Resources by ID when first needed, which both
 * clamping and the unlock test rely on.
 */
using UnityEngine;
using SmartLocalization;

[System.Serializable]
public class AchievementItem : ISaveableDataObject {

	[System.NonSerialized] private SOAchievement soAchievement;

	public string achievementID;


	/// <summary>
	/// is Unlocked when CurrentValue is higher than SOAchievement.achievementTarget
	/// </summary>
	public int CurrentValue {
		get {
			return this.currentValue;
		}
		set {
			this.currentValue = value;
			// Progress stays within 0 to the target: with target 10, setting 15 stores 10, which
			// counts as unlocked, and setting -3 stores 0.
			this.currentValue = Mathf.Clamp ( this.currentValue, 0, this.SOAchievement.achievementTarget );
		}
	}

	[System.ObsoleteAttribute("use CurrentValue Instead")]
	public int currentValue;

	public AchievementItem ( SOAchievement pSoAchievement ) {
		this.soAchievement = pSoAchievement;
		this.achievementID = pSoAchievement.objectID;
		this.CurrentValue = 0;
	}

	public bool IsUnlocked {
		get {
			return this.currentValue >= this.SOAchievement.achievementTarget;
		}
	}

	public SOAchievement SOAchievement {
		get {
			// Null after loading saved data, since the reference is not serialized.
			if (this.soAchievement == null)
				this.soAchievement = Resources.Load<SOAchievement> ( "GameAsset/AchievementList/" + this.achievementID );
			
			return this.soAchievement;
		}
	}

	public string objectID {
		get {
			return this.achievementID;
		}
	}

	public override string ToString ()
	{
		string result = string.Empty;

		string achv_name = LanguageManager.Instance.GetTextValue(this.SOAchievement.objectID);

		result += (this.IsUnlocked ? "<b><i>UNLOCKED</i></b> " : string.Empty) + achv_name + " " + this.CurrentValue + "/"+ this.SOAchievement.achievementTarget;
		result += "\n";

		return result;
	}



}
