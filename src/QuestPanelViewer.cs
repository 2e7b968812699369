/*
 * Fills a quest detail panel from a Quest: localized title and detail, category text, and one
 * spawned row per mission with a completed count. It also spawns one entry per reward item,
 * followed by a single currency and XP entry. Spawned objects are tracked, so the next SetQuest
 * destroys the previous rows before adding new ones. The tracking lists are created in Awake, so
 * SetQuest must run after it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using SmartLocalization;

public class QuestPanelViewer : MonoBehaviour {

	public GameObject questTitleTextObject;
	public GameObject questCategoryTextObject;
	public GameObject questDetailTextObject;
	public GameObject questProgressTextObject;
	public GameObject questProgressPanel;
	public GameObject questRewardPanel;
	public GameObject questProgressPrefab;
	public GameObject questRewardItemPrefab;
	public GameObject questRewardCoinPrefab;

	public Quest ActiveQuest{
		get{ return _quest; }
		set{ _quest = value; }
	}
	private Quest _quest;

	private List<GameObject> questMissions;
	private List<GameObject> questRewards;


	void Awake()
	{
		questMissions = new List<GameObject> ();
		questRewards = new List<GameObject> ();
	}

	public void SetQuest(Quest questObject)
	{
		ActiveQuest = questObject;
		questTitleTextObject.GetComponent<Text> ().text = LanguageManager.Instance.GetTextValue (ActiveQuest.SOQuest.objectID);
		questCategoryTextObject.GetComponent<Text> ().text = ActiveQuest.SOQuest.QuestCategoryToString ();
		questDetailTextObject.GetComponent<Text> ().text = LanguageManager.Instance.GetTextValue (ActiveQuest.SOQuest.questDetail);

		SetMissions (ActiveQuest);
		SetRewards (ActiveQuest);
	}

	public void ClearAllMissions()
	{
		// Objects are destroyed and then the list is emptied, so a second clear does nothing.
		foreach (GameObject q in questMissions) {
			Object.Destroy (q);
		}

		questMissions.Clear ();
	}

	public void ClearAllRewards()
	{
		foreach (GameObject q in questRewards) {
			Object.Destroy (q);
		}

		questRewards.Clear ();
	}

	private void SetRewards(Quest quest)
	{
		ClearAllRewards ();

		foreach (var reward in quest.SOQuest.questReward) {
			GameObject obj = CreateRewardObject (new InventoryItem(reward));
			// SetParent with false keeps the prefab's local layout instead of its world position.
			obj.GetComponent<RectTransform> ().SetParent (questRewardPanel.GetComponent<RectTransform>(), false);

			questRewards.Add (obj);
		}

		// The currency and XP entry is always added last, even when the quest lists no reward
		// items.
		GameObject coinObj = CreateRewardCoinXPObject (quest.SOQuest.questPrize, quest.SOQuest.questEXP);
		coinObj.GetComponent<RectTransform> ().SetParent (questRewardPanel.GetComponent<RectTransform>(), false);
		questRewards.Add (coinObj);
	}

	private void SetMissions(Quest quest)
	{
		ClearAllMissions ();

		int completed = 0;
		foreach (QuestMission mission in quest.SOQuest.questMission) {
			GameObject obj = CreateMissionObject (quest, mission);
			obj.GetComponent<RectTransform> ().SetParent (questProgressPanel.GetComponent<RectTransform>(), false);

			questMissions.Add (obj);

			// Counted while spawning rows, e.g. two achieved out of three missions gives "Progress
			// 2 / 3".
			if (quest.IsMissionTargetAchieved (mission)) {
				completed += 1;
			}
		}

		questProgressTextObject.GetComponent<Text> ().text = "Progress " + completed + " / " + quest.SOQuest.questMission.Count;
	}

	private GameObject CreateRewardCoinXPObject(Currency prize, int xp)
	{
		GameObject obj = Object.Instantiate (questRewardCoinPrefab) as GameObject;
		obj.GetComponent<RewardCoinXPContentViewer> ().SetCurrency (prize);
		obj.GetComponent<RewardCoinXPContentViewer> ().SetXP (xp);

		return obj;
	}

	private GameObject CreateRewardObject(InventoryItem item)
	{
		GameObject obj = Object.Instantiate (questRewardItemPrefab) as GameObject;
		obj.GetComponent<RewardContentViewer> ().SetItem (item);

		return obj;
	}

	private GameObject CreateMissionObject(Quest quest, QuestMission mission)
	{
		GameObject obj = Object.Instantiate (questProgressPrefab) as GameObject;
		// Each row gets the mission and the quest's current amount for it.
		obj.GetComponent<MissionProgressViewer> ().SetMission (mission, quest.GetAmount(mission));

		return obj;
	}
}
