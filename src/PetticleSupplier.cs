/*
 * BondingPetticle adds the petticlerif to PetticleManager and reports one Bonding quest step. Both
 * fields are NonSerialized, so code must assign them before use.
 */
using UnityEngine;
using Alriria.Core;
using Alriria.Core.Controller;
using Alriria.Core.UI;

public class PetticleSupplier : MonoBehaviour {

	[System.Obsolete("use Petticlerif Instead")]
	[System.NonSerialized]
	public SOPetticle petticle;
	[System.NonSerialized]
	public SOPetticleRif petticlerif;

	public void BondingPetticle() {

		Singleton< PetticleManager >.shared().AddPetticle( petticlerif );

		// add quest progress if any
		Singleton< QuestController >.shared().UpdateQuest( MissionType.Bonding , petticlerif , 1 );
	}
	
}
