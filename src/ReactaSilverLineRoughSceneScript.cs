/*
 * On enable, sets the spawn position to RA_GroundLevel_ToSLR and logs a debug line.
 */
using UnityEngine;
using Alriria.Core;

public class ReactaSilverLineRoughSceneScript : MonoBehaviour {

	void OnEnable()
	{
		Singleton<GameManager>.shared().SetSpawnPosition(CheckPointListType.RA_GroundLevel_ToSLR);
		Debug.Log("asd");
	}
}
