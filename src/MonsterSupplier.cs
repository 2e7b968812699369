/*
 * Kill only reports one Kill quest step for the configured creature to QuestController.
 */
using UnityEngine;
using Alriria.Core;
using Alriria.Core.UI;

public class MonsterSupplier : MonoBehaviour {

	public SOCreature creature;

	public void Kill() {

		// add quest progress if any
		Singleton< QuestController >.shared().UpdateQuest( MissionType.Kill , creature , 1 );
	}
}
