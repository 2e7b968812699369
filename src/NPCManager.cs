/*
 * Hides and re-shows NPCs under npcContainer. The first hide records which direct children are
 * active, and showing reactivates only that set, so NPCs that were already inactive stay off.
 */
using UnityEngine;
using Alriria.Core;
using System.Collections.Generic;

public class NPCManager : SingletonMonoBehaviour <NPCManager>
{
	public GameObject npcContainer;
	
	List<GameObject> currentActiveNPC = new List<GameObject>();
	
	bool isHidden;

	public void StoreNPC ()
	{
		currentActiveNPC.Clear();
		
		foreach (Transform child in npcContainer.transform)
		{
			if(child.gameObject.activeSelf)
			{
				currentActiveNPC.Add(child.gameObject);
			}
		}
	}
	
	public void ShowNPC ()
	{
		SetAllActive(true);
		isHidden = false;
	}
		
	public void HideNPC ()
	{
		// Without this guard a second hide would overwrite the record with the now-empty active
		// set.
		if (!isHidden)
		{
			StoreNPC ();
			isHidden = true;
		}
		SetAllActive(false);
	}
		
	void SetAllActive (bool isActive)
	{
		foreach (var npc in currentActiveNPC)
		{
			npc.SetActive(isActive);
		}
	}
}
