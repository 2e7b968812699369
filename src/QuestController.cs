/*
 * Tracks accepted quests in a Hashtable keyed by each SOQuest's objectID and moves them between
 * InProgress, Completed and Finished. UpdateQuest recomputes mission amounts, reading current
 * holdings from InventoryController or PetticleManager for Deliver and None missions and adding
 * counts for other types. It then sets each quest's state from whether all its missions reached
 * their targets. DeliverQuest finishes a quest, taking delivered items or petticles from the
 * player. Quests go through GameManager in Save and Load, and to and from JSON around
 * PrepareForSave and SetupOnLoad.
 */
using UnityEngine;
using Alriria.Core;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class QuestController : Singleton<QuestController>, IJsonify
{
	public delegate void QuestControllerDelegate(Quest questItem);
	public event QuestControllerDelegate OnQuestAccepted;
	public event QuestControllerDelegate OnQuestUpdate;
	public event QuestControllerDelegate OnQuestFinished;
	public event QuestControllerDelegate OnQuestAcceptedPopupClosed;

	/// <summary>
	/// Maps objectID to Quest; every value is read back with `as Quest`.
	/// </summary>
	Hashtable gameQuest;

	public QuestController()
	{
		this.Reset();
	}

	public void Reset()
	{
		Load();
	}

	public void Load()
	{
		gameQuest = GameManager.shared().GameQuest;
		if (gameQuest == null)
		{
			gameQuest = new Hashtable();
		}

		// Resyncs loaded quests against current holdings so their states match the inventory right
		// away.
		Refresh();
	}

	public void Save()
	{
		GameManager.shared().GameQuest = gameQuest;
	}

	public void Refresh()
	{
		// A null target makes every Deliver or None mission resync its amount without raising
		// OnQuestUpdate for that alone; a state change still raises it.
		UpdateQuest(MissionType.Obtain, null, 0);
	}

	public void UpdateQuest(MissionType pQuestType, BaseObject pBaseObject, int pAddAmount, bool autoSave = false)
	{
		foreach (DictionaryEntry item in gameQuest)
		{
			bool updateSignal = false;

			Quest currentQuest = item.Value as Quest;

			// Finished quests are never touched again.
			if (currentQuest.questState == QuestStateType.Finished)
				continue;
			bool conditionIsMet = true;
			SOQuest soQuest = currentQuest.SOQuest;

			foreach (QuestMission mission in soQuest.questMission)
			{
				if(mission.type == MissionType.Deliver || mission.type == MissionType.None)
				{
					// Deliver and None missions mirror what the player holds now rather than
					// accumulating, so their amounts can fall as well as rise.
					if (mission.targetObject == pBaseObject || pBaseObject == null)
					{
						if (pBaseObject != null)
						{
							updateSignal = true;
						}
						int missionQty = 0;
						if (mission.targetObject is SOItem)
						{
							missionQty = InventoryController.shared().GetItemQty(mission.targetObject as SOItem);
						}
						else if (mission.targetObject is SOPetticleRif)
						{
							missionQty = PetticleManager.shared().GetPetticleQty(mission.targetObject as SOPetticleRif);
						}
						else if (mission.targetObject is SOPetticle)
						{
							missionQty = PetticleManager.shared().GetPetticleQty(mission.targetObject as SOPetticle);
						}
						currentQuest.SetAmount(mission, missionQty);

					}
				}

				// For other mission types the amount grows by pAddAmount only while below
				// targetAmount, and the add is not capped: with target 5, current 4 and pAddAmount
				// 3 the amount becomes 7.
				if (mission.type == pQuestType && mission.targetObject == pBaseObject)
				{
					updateSignal = true;

					if (mission.type == MissionType.Deliver || mission.type == MissionType.None)
					{
						int missionQty = 0;
						if (mission.targetObject is SOItem)
						{
							missionQty = InventoryController.shared().GetItemQty(mission.targetObject as SOItem);
						}
						else if (mission.targetObject is SOPetticleRif)
						{
							missionQty = PetticleManager.shared().GetPetticleQty(mission.targetObject as SOPetticleRif);
						}
						else if (mission.targetObject is SOPetticle)
						{
							missionQty = PetticleManager.shared().GetPetticleQty(mission.targetObject as SOPetticle);
						}
						currentQuest.SetAmount(mission, missionQty);
					}
					else if (currentQuest.GetAmount(mission) < mission.targetAmount)
					{
						currentQuest.AddAmount(mission, pAddAmount);
					}
				}

				conditionIsMet = conditionIsMet && currentQuest.IsMissionTargetAchieved(mission);


			}

			// State is recomputed on each pass, so a Completed quest returns to InProgress if
			// holdings drop under a target.
			QuestStateType newState = conditionIsMet ? QuestStateType.Completed : QuestStateType.InProgress;
			if (currentQuest.questState != newState)
			{
				updateSignal = true;
				currentQuest.questState = newState;
			}

			// With autoSave, Save runs once per unfinished quest inside the loop.
			if (autoSave)
			{
				Save();
			}

			if (updateSignal && OnQuestUpdate != null)
				OnQuestUpdate(currentQuest);
		}
	}


	int GetMissionQty(QuestMission currentMission)
	{
		// Explicit cast: a target that is not an SOItem throws InvalidCastException.
		SOItem soItem = (SOItem)(currentMission.targetObject);
		int amount = InventoryController.shared().GetItemQty(soItem);

		return amount;
	}

	void QuestFinished(Quest pQuest)
	{
		SOQuest pSOQuest = pQuest.SOQuest;
		// remove item from player
		foreach (QuestMission mission in pSOQuest.questMission)
		{
			// Only Deliver missions take anything away, and they remove exactly targetAmount of
			// the target rather than the tracked amount.
			if (mission.type == MissionType.Deliver)
			{
				if (mission.targetObject is SOItem)
				{
					InventoryController.shared().RemoveItem(mission.targetObject as SOItem, mission.targetAmount);
				}
				else if (mission.targetObject is SOPetticleRif)
				{
					PetticleManager.shared().DiscardPetticle(mission.targetObject as SOPetticleRif, mission.targetAmount);
				}
				else if (mission.targetObject is SOPetticle)
				{
					PetticleManager.shared().DiscardPetticle(mission.targetObject as SOPetticle, mission.targetAmount);
				}
			}

		}

		// Once Finished, UpdateQuest skips this quest from then on.
		pQuest.questState = QuestStateType.Finished;
		if(OnQuestFinished != null)
		{
			OnQuestFinished(pQuest);
		}
		FlurryAnalyticsController.shared().LogCompletedQuest(pQuest);
	}

	void QuestGetRewards(Quest pQuest)
	{
		SOQuest pSOQuest = pQuest.SOQuest;
		// add rewards to the play
		foreach (ItemWithAmount reward in pSOQuest.questReward)
		{
			InventoryController.shared().AddItem(reward.item, reward.qty);
		}
	}

	public bool AddQuest(SOQuest pSOQuest, bool autoSave = false)
	{
		Quest newQuest = new Quest(pSOQuest);
		// A quest already in the table, in any state, is refused and the new Quest is dropped.
		if (gameQuest.ContainsKey(pSOQuest.objectID))
		{
			return false;
		}

		gameQuest[pSOQuest.objectID] = newQuest;
		// SOItem missions start from the current inventory quantity; the Refresh below resyncs
		// Deliver and None missions again and sets the starting state.
		foreach (QuestMission mission in pSOQuest.questMission)
		{
			if (mission.targetObject is SOItem)
			{
				int missionQty = InventoryController.shared().GetItemQty(mission.targetObject as SOItem);
				newQuest.AddAmount(mission, missionQty);
			}
		}
		if (autoSave)
		{
			Save();
		}
		Refresh();

		if(OnQuestAccepted != null)
		{
			OnQuestAccepted(newQuest);
		}
		return true;
	}

	public bool DeliverQuest(SOQuest pSOQuest, bool autoSave = false, bool forceFinish = false)
	{
		if (!gameQuest.ContainsKey(pSOQuest.objectID))
		{
			return false;
		}

		Quest questItem = gameQuest[pSOQuest.objectID] as Quest;
		// forceFinish skips the Completed check and finishes the quest whatever its state.
		if (questItem.questState == QuestStateType.Completed || forceFinish)
		{
			QuestFinished(questItem);
			if (autoSave)
			{
				Save();
			}

			return true;
		}
		else
		{
			return false;
		}
	}

	public override string ToString()
	{
		string questString = "---QUEST---\n";
		foreach (DictionaryEntry item in gameQuest)
		{
			Quest currentQuest = item.Value as Quest;
			questString += currentQuest.ToString();
		}

		return questString;
	}

	public QuestStateType GetQuestState(SOQuest pSOQuest)
	{

		// Null and unknown quests both read as NotTaken.
		if (pSOQuest == null)
		{
			return QuestStateType.NotTaken;
		}
		QuestStateType result = QuestStateType.NotTaken;
		if (gameQuest.ContainsKey(pSOQuest.objectID))
		{
			result = (gameQuest[pSOQuest.objectID] as Quest).questState;
		}
		else
		{
			result = QuestStateType.NotTaken;
		}
		return result;
	}

	public Quest GetQuestItem(SOQuest pSOQuest)
	{
		if (gameQuest.ContainsKey(pSOQuest.objectID))
		{
			return (gameQuest[pSOQuest.objectID] as Quest);
		}
		return null;
	}

	public bool IsQuestExistOnArea(AreaType area)
	{
		// Checks every stored quest, finished ones included.
		foreach (Quest quest in AllQuest)
		{
			if (quest.SOQuest.area == area)
				return true;
		}
		return false;
	}
    
	public List<Quest> AllQuest
	{
		get
		{
			List<Quest> questList = new List<Quest>();
			foreach (DictionaryEntry item in gameQuest)
			{
				Quest quest = item.Value as Quest; 

				questList.Add(quest);
			}
			// Sorted by questIndex descending, then by questState ascending; the second sort sets
			// the primary order.
			questList.Sort((x, y) => y.SOQuest.questIndex.CompareTo(x.SOQuest.questIndex));
			questList.Sort((x, y) => x.questState.CompareTo(y.questState));
			return questList;
		}
	}

	public void TriggerQuestAcceptedPopupClosed(SOQuest quest)
	{
		if (OnQuestAcceptedPopupClosed != null)
			OnQuestAcceptedPopupClosed(GetQuestItem(quest));
	}

	public string ToJsonString()
    {
		var all = AllQuest;
		// PrepareForSave runs on each quest before serializing them under the "quests" key.
		all.ForEach(obj => obj.PrepareForSave());
		return JsonConverter.ToJsonString<Quest>("quests", all);
    }

	public void FromJsonToData(string json)
    {
		QuestJsonConverter questJson = JsonUtility.FromJson<QuestJsonConverter>(json);
		// SetupOnLoad runs on each quest before the table is rebuilt, replacing any quests held
		// before.
		questJson.quests.ForEach(obj => obj.SetupOnLoad());
		gameQuest = JsonConverter.ToHashTable(questJson.quests.ToList());
    }

	public void ImportData(Quest[] quests)
    {
		quests.ForEach(obj => obj.SetupOnLoad());
		gameQuest = JsonConverter.ToHashTable(quests.ToList());
    }
}
