/*
 * On each enable, sets the GameManager spawn position to CU_Forest_Opening.
 */
using UnityEngine;
using Alriria.Core;

public class CampungkuSceneScript : MonoBehaviour {

	void OnEnable()
	{
		Singleton<GameManager>.shared().SetSpawnPosition(CheckPointListType.CU_Forest_Opening);
	}
}
