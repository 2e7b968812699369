/*
 * Finds spawn points by checkpoint ID among the SpawnTrigger children collected in Awake.
 */
using System.Collections.Generic;
using Alriria.Core;
using UnityEngine;

public class SpawnController : SingletonMonoBehaviour<SpawnController>
{
	private List<SpawnTrigger> spawnTriggers;

	void Awake()
	{
		spawnTriggers = new List<SpawnTrigger>(GetComponentsInChildren<SpawnTrigger>());
	}

    // Use checkpoint id to find spawn location
    public Transform GetSpawnPosition(CheckPointListType portalID) {
		// The first trigger with a matching checkpoint wins. If none matches, an error is logged
		// and null is returned, and SpawnRoub then falls back to the saved transform.
		foreach(SpawnTrigger trigger in spawnTriggers){
            if (trigger.checkPoint != null && trigger.checkPoint.checkPointID == portalID) {
				return trigger.gameObject.transform;
			}
		}

		Debug.LogError("NO SPAWN ID FOUNDED");
		return null;
	}
	
}
