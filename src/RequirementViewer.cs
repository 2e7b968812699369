/*
 * Lists a quest's missions, one prefab row each, with a name, a progress count and an icon. Quest
 * must be set before SetRequirementMission because each row reads its progress from it. Each call
 * destroys the previous rows first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class RequirementViewer : MonoBehaviour {

	public GameObject requirementPrefab;
	private Quest quest = null;
	private List<QuestMission> Missions;
	private List<GameObject> missionObjects = new List<GameObject>();

	public Quest Quest {
		set {
			quest = value;
		}
	}

	public void SetRequirementMission (List<QuestMission> Missions) {
		this.Missions = Missions;
		LoadMissions ();
	}

	private void ResetMissions () {
		foreach (var go in missionObjects) {
			Destroy (go);
		}
		missionObjects.Clear ();
	}

	private void LoadMissions () {
		ResetMissions ();
		foreach (var mission in Missions) {
			var instance = createMission (mission);
			missionObjects.Add (instance);
		}
	}

	private GameObject createMission (QuestMission mission) {
		var instance = GameObject.Instantiate (requirementPrefab);
		instance.GetComponent<RectTransform> ().SetParent (GetComponent<RectTransform> (), false);
		instance.GetComponent<RequirementHandler> ().requirementMission.text = mission.GetQuestMissionName ();
		// Progress reads current over target, e.g. "3/10" when the quest has 3 of 10.
		instance.GetComponent<RequirementHandler> ().requirementAmount.text = quest.GetAmount (mission) + "/" + mission.targetAmount;
		// The icon comes from whichever sprite field the target's type has; any other target type
		// keeps the prefab's image.
		if(mission.targetObject is SOItem) {
			SOItem item = mission.targetObject as SOItem;
			instance.GetComponent<RequirementHandler> ().requirementImage.sprite = item.itemSprite;
		} else if (mission.targetObject is SOCreature) {
			SOCreature creature = mission.targetObject as SOCreature;
			instance.GetComponent<RequirementHandler> ().requirementImage.sprite = creature.creatureSprite;
		} else if (mission.targetObject is SOPetticle) {
			SOPetticle priceItem = mission.targetObject as SOPetticle;
			instance.GetComponent<RequirementHandler> ().requirementImage.sprite = priceItem.objectSprite;
		}
		return instance;
	}
}
