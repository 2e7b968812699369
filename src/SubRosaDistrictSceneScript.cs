/*
 * On each enable, sets the GameManager spawn position to SR_Tunnel_ToDistrict.
 */
using UnityEngine;
using Alriria.Core;

public class SubRosaDistrictSceneScript : MonoBehaviour {

	void OnEnable()
	{
		Singleton<GameManager>.shared().SetSpawnPosition(CheckPointListType.SR_Tunnel_ToDistrict);
	}
}
