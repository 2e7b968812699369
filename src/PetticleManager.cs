/*
 * Keeps the player's owned petticles, a seven-slot equipped list and the names of combos formed so
 * far. All three lists are loaded from GameManager and written back in Save. Adding a petticle
 * through the SOPetticleRif path counts its type before inserting it, may auto-equip it into an
 * even slot, raises OnPetticleBonded and then recomputes collection achievements in
 * CalculatePetticle. The equipped slots live in equippedPetticleList, while the Obsolete methods
 * instead read fixed positions of petticleList itself. ToJsonString, FromJsonToData and ImportData
 * move the same three lists to and from JSON, and both load paths end in RefreshEquippedPetticle.
 */
using UnityEngine;
using Alriria.Core;
using System;
using System.Collections.Generic;
using System.Linq;

public class PetticleManager : Singleton<PetticleManager>, IJsonify
{

	#region Attributes
	/// <summary>
	/// Owned petticles; entries may be null, and most readers here skip them.
	/// </summary>
	private List<PetticleItem> petticleList;
	public delegate void PetticleManagerDelegate(PetticleItem pet, bool isNewPetticle, int totalPetticleTypeOwned);
	public event PetticleManagerDelegate OnPetticleBonded;
	/// <summary>
	/// Equipped slots, rebuilt as seven entries by RefreshEquippedPetticle and ClearEquipPetticle;
	/// index 6 is read as the passive slot, and null marks an empty slot.
	/// </summary>
	private List<PetticleItem> equippedPetticleList;

	public delegate void PetticleManagerComboDelegate(string petticleComboName, int totalPetticleTypeOwned);
	public event PetticleManagerComboDelegate OnPetticleComboFormed;

	/// <summary>
	/// Names of combos already formed, each stored once; its Count is what the combo event and
	/// achievement receive.
	/// </summary>
	private List<string> comboPetticleList;


	private GPGRepository gpgRepository = new GPGRepository();

	#endregion

	#region methods

	/// <summary>
	/// Construction goes straight into Load, so GameManager.shared() must be usable when this
	/// singleton is first created.
	/// </summary>
	public PetticleManager()
	{
		this.Reset();
	}

	#region save and load
	public void Reset()
	{
		Load();
	}

	public void Load()
	{
		petticleList = GameManager.shared().GamePlayerPetticles;
		equippedPetticleList = GameManager.shared().GamePlayerEquippedPetticles;
		comboPetticleList = GameManager.shared().GamePlayerComboPetticles;
		// A missing list from GameManager is replaced with an empty one so later Add and foreach
		// calls have a list to work on; the equipped list is handled in RefreshEquippedPetticle
		// instead.
		if (petticleList == null)
		{
			petticleList = new List<PetticleItem>();
		}

		if (comboPetticleList == null)
		{
			comboPetticleList = new List<string>();
		}
		RefreshEquippedPetticle();
	}

	public void RefreshEquippedPetticle()
	{
		// An absent or empty equipped list is rebuilt as seven null slots, 0 to 6, so indexed
		// reads such as GetPassivePetticle stay in range; a non-empty list keeps its length and
		// each stored item gets PetticleOnLoad.
		if(equippedPetticleList == null || equippedPetticleList.Count == 0)
		{
			equippedPetticleList = new List<PetticleItem>();
			equippedPetticleList.Add(null);
			equippedPetticleList.Add(null);
			equippedPetticleList.Add(null);
			equippedPetticleList.Add(null);
			equippedPetticleList.Add(null);
			equippedPetticleList.Add(null);
			equippedPetticleList.Add(null);
		}
		else
		{
			foreach(PetticleItem pet in equippedPetticleList)
			{
				if(pet != null)
				{
					pet.PetticleOnLoad();
				}
			}
		}
	}

	public void ClearEquipPetticle()
	{
		if(equippedPetticleList == null)
		{
			equippedPetticleList = new List<PetticleItem>();
		}

		// Clearing and refilling, rather than nulling in place, restores exactly seven slots
		// whatever length the list had before.
		equippedPetticleList.Clear();

		
		equippedPetticleList.Add(null);
		equippedPetticleList.Add(null);
		equippedPetticleList.Add(null);
		equippedPetticleList.Add(null);
		equippedPetticleList.Add(null);
		equippedPetticleList.Add(null);
		equippedPetticleList.Add(null);
	}

	public PetticleItem GetPassivePetticle()
	{
		// Slot 6 is the passive slot; this throws if the list has fewer than seven entries, for
		// example after AssignNewEquippedPetticleList with a shorter list.
		return equippedPetticleList[6];
	}

	public void Save()
	{
		GameManager.shared().GamePlayerPetticles = petticleList;
		GameManager.shared().GamePlayerEquippedPetticles = equippedPetticleList;
		GameManager.shared().GamePlayerComboPetticles = comboPetticleList;
	}
	#endregion

	public override string ToString()
	{
		// Null slots print as "- " lines so slot positions stay visible in the dump.
		string petticleContent = "---PETTICLE---\n";
		petticleContent += "Equipped : \n";
		foreach (PetticleItem pet in equippedPetticleList)
		{
			if (pet != null)
			{
				petticleContent += pet.ToString();
			} 
			else
			{
				petticleContent += "- \n";
			}
		}
		petticleContent += "Inventory : \n";
		foreach (PetticleItem pet in petticleList)
		{
			if (pet != null)
			{
				petticleContent += pet.ToString();
			}
			else
			{
				petticleContent += "- \n";
			}
		}

		petticleContent += "Combo Petticle : \n";
		foreach (string petname in comboPetticleList)
		{
			petticleContent += petname.ToString() + "\n";
		}
		return petticleContent;

	}

	public void ComboFormed(SOPetticleRif pet1, SOPetticleRif pet2)
	{
		//achievment
		string petticle1name = pet1.objectID.Substring(0, pet1.objectID.Length - 4);
		string petticle2name = pet2.objectID.Substring(0, pet2.objectID.Length - 4);
		string petticleComboName = petticle1name + "-" + petticle2name;
		// Only a first-time combo is recorded and reported to the GPG repository; the event and
		// AchievementController below run on every call.
		if (!comboPetticleList.Contains(petticleComboName))
		{
			comboPetticleList.Add(petticleComboName);
			gpgRepository.TriggerUniqueComboPetticle();
		}

		// Listeners receive the objectID of the skill that pet1.GetSOSkill(true, pet2) returns and
		// the number of distinct combos recorded so far.
		if (OnPetticleComboFormed != null)
		{
			bool isComboSkillIsLevelSensitive = true;
			if (isComboSkillIsLevelSensitive)
				OnPetticleComboFormed(pet1.GetSOSkill(true, pet2).objectID, comboPetticleList.Count);
			else
				OnPetticleComboFormed(pet1.GetSOSkill(true, pet2).GetGenericID(), comboPetticleList.Count);
		}

		// Passes the running count of distinct combos, so a repeated combo sends the same number
		// again.
		AchievementController.TriggerUniqueComboPetticle(comboPetticleList.Count);
	}

	public List<PetticleItem> GetPetticles()
	{
		return petticleList;
	}

	public void CalculatePetticle()
	{
		// Counts owned items per full objectID, skipping nulls; items with IDs A, A and B give {A:
		// 2, B: 1}.
		Dictionary<string, int> petticleDictionary = new Dictionary<string, int>();

		foreach (PetticleItem item in petticleList)
		{
			if (item != null)
			{
				if (!petticleDictionary.ContainsKey(item.SOPetticleRif.objectID))
				{
					petticleDictionary.Add(item.SOPetticleRif.objectID, 0);
				}

				petticleDictionary[item.SOPetticleRif.objectID]++;
			}
		}

		// Starts at -1, so an empty inventory reports -1 rather than 0 to both "own 99 of one"
		// triggers; with {A: 2, B: 1} it ends at 2.
		int mostPetticleAmount = -1;

		int iobonUnique = 0;
		int metabonUnique = 0;
		int covabonUnique = 0;

		List<string> petticleTypeCounter = new List<string>();
		foreach (var item in petticleDictionary)
		{
			mostPetticleAmount = Mathf.Max(mostPetticleAmount, item.Value);

			// Types are grouped by objectID minus its last four characters, so several objectIDs
			// sharing that prefix count as one type, and each prefix is checked against the three
			// bond substrings only once.
			string petticleName = item.Key.Substring(0, item.Key.Length - 4);
			if (!petticleTypeCounter.Contains(petticleName))
			{
				petticleTypeCounter.Add(petticleName);

				if (petticleName.Contains("AioBond"))
				{
					iobonUnique++;
				}
				if (petticleName.Contains("MetBond"))
				{
					metabonUnique++;
				}
				if (petticleName.Contains("CovBond"))
				{
					covabonUnique++;
				}
			}
		}

		AchievementController.TriggerOwn99SamePetticle(mostPetticleAmount);
		AchievementController.TriggerUniquePetticleOwned(petticleTypeCounter.Count);

		gpgRepository.TriggerOwn99SamePetticle(mostPetticleAmount);
		gpgRepository.TriggerUniquePetticleOwned(petticleTypeCounter.Count);

		// The comparisons use ==, so only totals of exactly 2, 5 and 5 distinct prefixes fire the
		// bond collection triggers.
		if (iobonUnique == 2)
		{
			AchievementController.TriggerPetticleBondCollection(PetticleBondingType.Iobon);
			gpgRepository.TriggerPetticleBondCollection(PetticleBondingType.Iobon);
		}

		if (metabonUnique == 5)
		{
			AchievementController.TriggerPetticleBondCollection(PetticleBondingType.Metabon);
			gpgRepository.TriggerPetticleBondCollection(PetticleBondingType.Metabon);
		}

		if (covabonUnique == 5)
		{
			AchievementController.TriggerPetticleBondCollection(PetticleBondingType.Covabon);
			gpgRepository.TriggerPetticleBondCollection(PetticleBondingType.Covabon);
		}
	}

	public int GetPetticleQty(PetticleItem petticle)
	{
		// Items with a non-empty itemIDrif are counted by their SOPetticleRif, the rest by their
		// SOPetticle.
		if (petticle.itemIDrif != String.Empty)
		{
			return GetPetticleQty(petticle.SOPetticleRif);
		}
		else
		{
			return GetPetticleQty(petticle.SOPetticle);
		}
	}

	public int GetPetticleQty(SOPetticle SoPetticle)
	{
		int amount = 0;
		foreach (PetticleItem pet in petticleList)
		{
			if (pet == null)
				continue;
			// Matches by == on the asset reference, so only items pointing at that same SOPetticle
			// are counted.
			if (pet.SOPetticle == SoPetticle)
			{
				amount++;
			}
		}
		return amount;
	}

	public int GetPetticleQty(SOPetticleRif SoPetticle)
	{
		int amount = 0;
		foreach (PetticleItem pet in petticleList)
		{
			if(pet == null)
				continue;
			if (pet.SOPetticleRif == SoPetticle)
			{
				amount++;
			}
		}
		return amount;
	}

	public void DiscardPetticle(SOPetticle SoPetticle, int amount)
	{
		// Matches are collected first and removed afterwards, because removing from petticleList
		// inside this foreach would make the enumerator throw; the earliest matches in list order
		// are chosen, and an amount of zero or less removes nothing.
		List<PetticleItem> petToBeRemoved = new List<PetticleItem>();
		foreach (PetticleItem pet in petticleList)
		{
			if (pet == null)
				continue;
			if (petToBeRemoved.Count >= amount)
			{
				break;
			}
			if (pet.SOPetticle == SoPetticle)
			{
				petToBeRemoved.Add(pet);
			}
		}

		foreach (PetticleItem the in petToBeRemoved)
		{
			DiscardPetticle(the);
		}
	}

	public void DiscardPetticle(SOPetticleRif SoPetticle, int amount)
	{
		// Same two-pass removal as the SOPetticle overload, matching on SOPetticleRif instead.
		List<PetticleItem> petToBeRemoved = new List<PetticleItem>();
		foreach (PetticleItem pet in petticleList)
		{
			if (pet == null)
				continue;
			if (petToBeRemoved.Count >= amount)
			{
				break;
			}
			if (pet.SOPetticleRif == SoPetticle)
			{
				petToBeRemoved.Add(pet);
			}
		}

		foreach (PetticleItem the in petToBeRemoved)
		{
			DiscardPetticle(the);
		}
	}

	public void DiscardPetticle(PetticleItem petticle)
	{
		// An item not in the list is ignored; Remove drops only the first occurrence of that
		// reference.
		if (petticleList.Contains(petticle))
		{
			petticleList.Remove(petticle);

		}
	}

	/* set petticle in inventory */
	[Obsolete("use sopetticlerif instead")]
	public void AddPetticle(SOPetticle soPetticle, bool autoEquip = false, bool autoSave = false)
	{
		PetticleItem newPetticle = new PetticleItem(soPetticle);
		petticleList.Add(newPetticle);

		if (autoEquip)
		{
			// Auto-equip only tries the even slots 0, 2 and 4 and takes the first empty one; if
			// all three are filled the item stays unequipped.
			for (int i = 0; i < 6; i++)
			{
				if ((i % 2 == 0) && (equippedPetticleList[i] == null))
				{
					EquipPetticle(i, newPetticle);
					break;
				}
			}
		}

		if (autoSave)
			Save();
	}

	public void AddPetticle(SOPetticleRif soPetticleRif, bool autoEquip = false, bool autoSave = false)
	{
		bool newPetticle = false;
		PetticleItem addedPetticle = new PetticleItem(soPetticleRif);
		// Counted before the new item is added, so owning none of this generic type gives 0 here
		// and marks the petticle as new for the event.
		int petticleAmount = GetPetticleTypeCount(addedPetticle);
		if (petticleAmount <= 0)
		{
			newPetticle = true;
		}
		petticleList.Add(addedPetticle);
		petticleAmount++;

		if (autoEquip)
		{
			for (int i = 0; i < 6; i++)
			{
				if ((i % 2 == 0) && (equippedPetticleList[i] == null))
				{
					EquipPetticle(i, addedPetticle);
					break;
				}
			}
		}

		if (autoSave)
			Save();

		if (OnPetticleBonded != null)
		{
			// The third argument is the number of distinct generic types with the new item already
			// in the list.
			OnPetticleBonded(addedPetticle, newPetticle, GetTotalPetticleTypeCount());
		}
		// Achievement totals are recomputed on every add, after listeners have run.
		CalculatePetticle();

	}

	/*set incoming petticle in specific index*/
	public void EquipPetticle(int index, PetticleItem petticle)
	{
		// No bounds check: index must lie between 0 and Count - 1 of the equipped list.
		equippedPetticleList[index] = petticle;
	}

	public void EquipPetticle(PetticleItem petticle)
	{
		for (int i = 0; i < equippedPetticleList.Count; i++)
		{
			// Fills the first empty slot; when none is empty the last slot, normally the passive
			// slot 6, is overwritten.
			if (i == equippedPetticleList.Count - 1 || equippedPetticleList[i] == null)
			{
				equippedPetticleList[i] = petticle;
				break;
			}
		}
	}


	/*equip func. with SOItemRif, only use case for now is in inventory view*/
	public void EquipPetticle2(int index, SOPetticleRif soPetRif)
	{
		// Equips a fresh PetticleItem built from soPetRif rather than an item taken from
		// petticleList.
		PetticleItem equipPetticle = new PetticleItem(soPetRif);
		equippedPetticleList[index] = equipPetticle;
	}

	/*get all equipped petticle*/
	public List<PetticleItem> GetEquippedPetticles2()
	{
		// Returns the live list, so changes by the caller alter the equipped slots directly.
		return equippedPetticleList;
	}

	/*assign new list to the equippedpetticle, since the void EquipPetticle cant afford combat server battle input*/
	public void AssignNewEquippedPetticleList(List<PetticleItem> newEquippedPetticleList)
	{
		// An over-long list only logs an error and is still assigned; a shorter list is accepted
		// without any message.
		if (newEquippedPetticleList.Count > 7)
		{
			Debug.LogError("ERROR : equipped petticle list only has 7 slots to occupy");
		}
		equippedPetticleList = newEquippedPetticleList;
	}

	public bool UnequipPetticle(PetticleItem pet)
	{
		// Clears only the first slot holding this item; returns false when it is not equipped.
		int petticleIndex = equippedPetticleList.IndexOf(pet);
		if (petticleIndex >= 0)
		{
			equippedPetticleList[petticleIndex] = null;
			return true;
		}
		return false;
	}

	public bool UnequipPetticle2(int index)
	{
		// Accepts only indexes 0 to 6, matching the seven slots, and returns false otherwise.
		if (0 <= index && index <= 6)
		{
			equippedPetticleList[index] = null;
			return true;
		}
		else
		{
			return false;
		}
	}

	public void UnequipAllPetticle()
	{
		for (int i = 0; i < equippedPetticleList.Count; i++)
		{
			equippedPetticleList[i] = null;
		}
	}

	public bool IsPetticleEquipped(PetticleItem pet)
	{
		return equippedPetticleList.Contains(pet);
	}

	public int GetEquippedPetticleIndex(PetticleItem pet)
	{
		return equippedPetticleList.IndexOf(pet);
	}

	public List<PetticleItem> GetSortedPetticleItem()
	{
		// Builds a new list ordered by sprite name and then level; a null entry in petticleList
		// makes the key selectors throw.
		return petticleList.OrderBy(o => o.SOPetticleRif.objectSpriteName).ThenBy(o => o.SOPetticleRif.level).ToList();
	}

	/// <summary>
	/// will swap the petticle on the first argument with the second argument
	/// </summary>
	public void SwapPetticle(int fromIndex, int toIndex)
	{
		// Swapping two empty positions is skipped; otherwise the swap is followed by Trim and
		// Save.
		if (petticleList[fromIndex] == null && petticleList[toIndex] == null)
		{
			return;
		}
			
		PetticleItem temp = petticleList[fromIndex];
		petticleList[fromIndex] = petticleList[toIndex];
		petticleList[toIndex] = temp;

		Trim();
		Save();
	}

	public void SwapPetticle(PetticleItem pet1, PetticleItem pet2)
	{
		// IndexOf gives -1 for an item not in the list, and the indexer in SwapPetticle then
		// throws ArgumentOutOfRangeException.
		int indexPet1 = petticleList.IndexOf(pet1);
		int indexPet2 = petticleList.IndexOf(pet2);
		SwapPetticle(indexPet1, indexPet2);
	}

	/// <returns>
	/// Return the dictionary of petticle ID
	/// </returns>
	public Dictionary<string, int> GetPetticleDictionary(bool isLevelSensitive = false)
	{
		string pId = string.Empty;
		var petticleDictionary = new Dictionary<string, int>();
		foreach (PetticleItem petticleItem in petticleList)
		{
			// Keys default to the generic ID; with isLevelSensitive the full itemIDrif is used, so
			// items sharing a generic ID but with different itemIDrif values get separate entries.
			pId = petticleItem.GetPetticleGenericID();
			if (isLevelSensitive)
			{
				pId = petticleItem.itemIDrif;
			}
			if (!petticleDictionary.ContainsKey(pId))
			{
				petticleDictionary.Add(pId, 0);
			}
			petticleDictionary[pId]++;
		}
		return petticleDictionary;
	}

	public int GetTotalPetticleTypeCount(bool isLevelSensitive = false)
	{
		return GetPetticleDictionary(isLevelSensitive).Count();
	}

	public int GetPetticleTypeCount(PetticleItem petticle, bool isLevelSensitive = false)
	{
		string pId = string.Empty;
		// Builds the whole dictionary on each call, which costs one pass over petticleList per
		// lookup.
		var petticleDictionary = GetPetticleDictionary(isLevelSensitive);
		pId = petticle.GetPetticleGenericID();
		if (isLevelSensitive)
		{
			pId = petticle.itemIDrif;
		}
		if (!petticleDictionary.ContainsKey(pId))
		{
			return 0;
		}
		else
		{
			return petticleDictionary[pId];
		}
	}


	/*(1. deprecated) This component is from 1st Menu Engine*/
	[Obsolete("It was 1st menu engine")]
	public void AddNewPetticle(SOPetticle soPetticle, bool autoEquip = false, bool autoSave = false)
	{
		PetticleItem newPetticle = new PetticleItem(soPetticle);
		petticleList.Add(newPetticle);
	}

	/*(2. deprecated) This component is from 1st Menu Engine*/
	[Obsolete("It was 1st menu engine")]
	public void SetPetticle(int index, PetticleItem petticle)
	{
		petticleList[index] = petticle;
	}

	/*(3. deprecated) This component is from 1st Menu Engine*/
	[Obsolete("It was 1st menu engine")]
	void Trim()
	{
		// The Obsolete methods treat positions 0 to 4 of petticleList as slots and 5 onward as
		// inventory, so this loop only looks at entries from index 5.
		for (int i = 5; i < petticleList.Count; i++)
		{
			if (petticleList[i] == null)
			{
				petticleList.RemoveAt(i);
			}
		}
	}

	/*(4. deprecated) This component is from 1st Menu Engine*/
	[Obsolete("It was 1st menu engine")]
	public bool UnequipPetticle(int index)
	{
		PetticleItem pet = petticleList[index];
		// Refuses when at most one of positions 0 to 4 is filled; otherwise the item is appended
		// to the inventory region at the end and its slot nulled, and true is returned even for an
		// already empty slot.
		if (CountEquippedPetticle() > 1)
		{
			if (pet != null)
			{

				petticleList.Add(pet);
				petticleList[index] = null;
			}
			return true;
		}
		else
		{
			return false;
		}
	}

	/*(5. deprecated) This component is from 1st Menu Engine*/
	[Obsolete("It was 1st menu engine",false)]
	public int CountEquippedPetticle()
	{
		int count = 0;
		for (int i = 0; i < 5; i++)
		{
			if (petticleList[i] != null)
			{
				count++;
			}
		}
		return count;
	}

	/*(6. deprecated) This component is from 1st Menu Engine*/
	[Obsolete("It was 1st menu engine",false)]
	public List<PetticleItem> GetActivePetticles()
	{
		List<PetticleItem> active = new List<PetticleItem>();
		// In this layout positions 0 to 2 are active slots and 3 and 4 passive ones.
		for (int i = 0; i < 3; i++)
		{
			if (petticleList[i] != null)
			{
				active.Add(petticleList[i]);
			}
		}
		return active;
	}

	/*(7. deprecated) This component is from 1st Menu Engine*/
	[Obsolete("It was 1st menu engine",false)]
	public List<PetticleItem> GetPassivePetticles()
	{
		List<PetticleItem> passive = new List<PetticleItem>();
		for (int i = 3; i < 5; i++)
		{
			if (petticleList[i] != null)
			{
				passive.Add(petticleList[i]);
			}
		}
		return passive;
	}

	/*(8. deprecated) 1st Menu Engine*/
	[Obsolete("GetEquippedPetticles() is deprecated, please use GetEquippedPetticles2() instead.",false)]
	public List<PetticleItem> GetEquippedPetticles()
	{
		// Copies positions 0 to 4, nulls included; throws if the list has fewer than five entries.
		List<PetticleItem> equippedPet = new List<PetticleItem>();
		for (int i = 0; i < 5; i++)
		{
			equippedPet.Add(petticleList[i]);
		}
		return equippedPet;
	}

	/*(9. deprecated) This component is from 1st Menu Engine*/
	[Obsolete("It was 1st menu engine.",false)]
	public List<PetticleItem> GetInventoryPetticles()
	{
		List<PetticleItem> inventoryPet = new List<PetticleItem>();
		for (int i = 5; i < petticleList.Count; i++)
		{
			inventoryPet.Add(petticleList[i]);
		}
		return inventoryPet;
	}
	#endregion
	#region synchro feature

	public string ToJsonString()
	{
		// The three keys must match the fields PetticleJsonConverter reads back in FromJsonToData.
		string combinedJson = JsonConverter.MergeJson(new string[]
		{
			JsonConverter.ToJsonString<PetticleItem>("petticles", petticleList),
			JsonConverter.ToJsonString<EquippedPetticleContainer>("equipped_petticles", new EquippedPetticleContainer(equippedPetticleList)),
			JsonConverter.ToJsonString<string>("combo_petticles", comboPetticleList)
		});
		return combinedJson;
	}

	public void FromJsonToData(string json)
	{
		// Replaces all three lists from the parsed JSON, then RefreshEquippedPetticle rebuilds
		// seven empty slots if no equipped data came back, or runs PetticleOnLoad on each equipped
		// item.
		PetticleJsonConverter petContainer = JsonUtility.FromJson<PetticleJsonConverter>(json);
		petticleList = petContainer.petticles.ToList();
		equippedPetticleList = petContainer.equipped_petticles.toPetticleList();
		comboPetticleList = petContainer.combo_petticles.ToList();
		RefreshEquippedPetticle();
	}

	/*import data*/
	public void ImportData(PetticleItem[] petticles, EquippedPetticleContainer equipped_petticles, string[] combo_petticles)
	{
		// Same replacement as FromJsonToData, from arrays that are already parsed.
		petticleList = petticles.ToList();
		equippedPetticleList = equipped_petticles.toPetticleList();
		comboPetticleList = combo_petticles.ToList();
		RefreshEquippedPetticle();
	}

	#endregion
}
