/*
 * On each enable, sets the GameManager spawn position to RA_SLR_ToPettuaryTop.
 */
using UnityEngine;
using Alriria.Core;

public class ReactaPettuaryTopSceneScript : MonoBehaviour {

	void OnEnable()
	{
		Singleton<GameManager>.shared().SetSpawnPosition(CheckPointListType.RA_SLR_ToPettuaryTop);
	}
}
