/*
 * Holds one quest objective's kind, target object, required amount and detail text, and maps the
 * kind to a fixed English display label.
 */
using System;

[Serializable]
public class QuestMission
{
	public MissionType type;
	public BaseObject targetObject;
	public int targetAmount;
	public string missionDetail;

	/// <summary>
	/// Returns the label for the current type; any value without a case here, such as an integer
	/// cast to MissionType, falls to default and yields an empty string.
	/// </summary>
	public string GetQuestMissionName()
    {
		string missionName = string.Empty;
		switch(type)
        {
		case MissionType.Bonding:
			missionName = "Bonding Petticle";
			break;
		case MissionType.Buy:
			missionName = "Buy Item";
			break;
		case MissionType.Sell:
			missionName = "Sell Item";
			break;
		case MissionType.CreatePotion:
			missionName = "Create Potion";
			break;
		case MissionType.Deliver:
			missionName = "Deliver Item";
			break;
		case MissionType.Kill:
			missionName = "Kill Monster";
			break;
		case MissionType.Obtain:
			missionName = "Obtain Item";
			break;
		case MissionType.Save:
			missionName = "Save Them";
			break;
		case MissionType.Talk:
			missionName = "Talk To NPC";
			break;
		case MissionType.Win:
			missionName = "Win Battle";
			break;
		default:
			break;
		}

		return missionName;
    }
}
