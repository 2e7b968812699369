/*
 * On each enable, sets the GameManager spawn position to RA_Entrance_ToNorthOrb.
 */
using UnityEngine;
using Alriria.Core;

public class ReactaNorthOrbSceneScript : MonoBehaviour {

	void OnEnable()
	{
		Singleton<GameManager>.shared().SetSpawnPosition(CheckPointListType.RA_Entrance_ToNorthOrb);
	}
}
