/*
 * On each enable, sets the GameManager spawn position to RA_University_ToWestGlow.
 */
using UnityEngine;
using Alriria.Core;

public class ReactaWestGlowSceneScript : MonoBehaviour {

	void OnEnable()
	{
		Singleton<GameManager>.shared().SetSpawnPosition(CheckPointListType.RA_University_ToWestGlow);
	}
}
