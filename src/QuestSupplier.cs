/*
 * Hands out a quest and pays its reward from an object in the world. TakeQuest checks the state
 * requirement, asks QuestController to add the quest and, on success, builds an accept popup on a
 * canvas; closing that popup reports back to QuestController. DeliverQuest asks QuestController to
 * deliver the quest and, on success, opens a result panel whose rewards include the equipped
 * weapon's bonuses. Both paths raise UIGeneralManager's AnyLoadedWindowExist flag while their
 * window is open and lower it when the window closes.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;

// Get quest and reward supplier
// Gain quest: NPC (talkable), Quest board
// Deliver quest: NPC (talkable), Loot (destructable), Box (openable)

public class QuestSupplier : MonoBehaviour, ResultPanelDelegate {

	public SOQuest quest;
	public SOStateRequirement stateRequirement;

	public AudioClip questAccepted;
	private AudioSource audioSource;
	
	// Get quest
	public void TakeQuest(bool force = false) {
		if (quest == null) {
			return;
		}

		// force skips the requirement check, and a missing requirement counts as met.
		if (force || stateRequirement == null || stateRequirement.isGameStateMeet()) {
			// If success add, then show popup
			if (Singleton<QuestController>.shared().AddQuest(quest, false)) {
				// Instantiate Popup
				GameObject popup = Instantiate(SingletonMonoBehaviour<PrefabLibrary>.shared().prefabQuestAccepted, Vector3.zero, Quaternion.identity) as GameObject;
				popup.GetComponent<UIPopupQuestAcceptHandler>().SetQuest(quest);

				// Open Popup
				popup.GetComponent<UIPopupQuestAcceptHandler>().OnPopupDestroyed += HandleOnPopupDestroyed;
				
				// Prefers an object tagged TopCanvas and falls back to MainCanvas only when none
				// is found.
				GameObject mainCanvas = GameObject.FindGameObjectWithTag("TopCanvas");
				if (mainCanvas == null) {
					mainCanvas = GameObject.FindGameObjectWithTag("MainCanvas");
				}
				popup.GetComponent<RectTransform>().SetParent(mainCanvas.transform, false);
				popup.GetComponent<RectTransform>().localPosition = Vector3.zero;
				popup.GetComponent<RectTransform>().localScale = Vector3.one;

				SingletonMonoBehaviour<UIGeneralManager>.shared().AnyLoadedWindowExist = true;
			}
		}
	}

	// Handle when popup is closed
	private void HandleOnPopupDestroyed(GameObject sender) {
		// Unsubscribes first so the closed popup no longer holds this handler.
		sender.GetComponent<UIPopupQuestAcceptHandler>().OnPopupDestroyed -= HandleOnPopupDestroyed;
		Singleton<QuestController>.shared().TriggerQuestAcceptedPopupClosed(quest);
		SingletonMonoBehaviour<UIGeneralManager>.shared().AnyLoadedWindowExist = false;
	}

	// Deliver quest
	public void DeliverQuest() {
		if (quest == null) {
			return;
		}

		// If success, show popup
		if (Singleton<QuestController>.shared().DeliverQuest(quest, false, false)) {
			OpenQuestReward(quest);
		}
	}

	// Open the reward prize
	public void OpenQuestReward(SOQuest quest) {
		GameObject resultPanel = Instantiate(SingletonMonoBehaviour<PrefabLibrary>.shared().prefabResultPanel, Vector3.zero, Quaternion.identity) as GameObject;
		resultPanel.GetComponent<RectTransform>().SetParent(GameObject.FindGameObjectWithTag("MainCanvas").transform, false);
		resultPanel.GetComponent<RectTransform>().localPosition = Vector3.zero;
		resultPanel.GetComponent<RectTransform>().localScale = Vector3.one;
		
		int exp = quest.questEXP;
		Currency currency = quest.questPrize;
		List<ItemWithAmount> itemList = quest.questReward;
		
		EquipmentItem weapon;
		// The assignment both stores the weapon and tests it, so bonuses apply only when a weapon
		// is returned.
		if (weapon = Singleton<PartyManager>.shared().GetRoubStatistic().Weapon) {
			// The bonus is a whole percentage: the modifier is cast to int, then integer division
			// truncates. For example, 200 EXP with a modifier of 15 gives 200*15/100 = 30, so 230
			// in total; a missing modifier adds 0.
			int experienceBonus = exp * (int)(weapon.GetAttributeModifier(AttributeType.Experince) != null ? weapon.GetAttributeModifier(AttributeType.Experince).value : 0) / 100;
			// Gold follows the same percentage rule through Currency's own operators.
			Currency goldBonus = currency * (weapon.GetAttributeModifier(AttributeType.GoldIncrease) != null ? weapon.GetAttributeModifier(AttributeType.GoldIncrease).value : 0) / 100;

			// Add to quest
			exp += experienceBonus;
			currency += goldBonus;
		}
		
		resultPanel.GetComponent<ResultPanelController>().SetRewards(exp, currency, itemList);
		resultPanel.GetComponent<ResultPanelController>().delegates.Add(this.gameObject);
		resultPanel.GetComponent<ResultPanelController>().PlayQuestCompleteSound();

		SingletonMonoBehaviour<UIGeneralManager>.shared().AnyLoadedWindowExist = true;
	}

	/// <summary>
	/// Called with the result panel as sender; it clears the window flag and destroys the panel.
	/// </summary>
	public void ResultPanelOnExit(GameObject sender) {
		SingletonMonoBehaviour<UIGeneralManager>.shared().AnyLoadedWindowExist = false;
		Destroy(sender);
	}
}
