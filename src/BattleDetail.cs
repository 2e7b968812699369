/*
 * Per-battle settings: a background music clip, played via AudioController, and a lose flag.
 */
using UnityEngine;

public class BattleDetail : MonoBehaviour {

    public AudioClip backgroundMusic;

	//LOSE SCENARIO
	public bool willLoseBattle;

	public void PlayBGM()
	{
		Alriria.Core.SingletonMonoBehaviour<AudioController>.shared().Play(backgroundMusic);
	}
}
