/*
 * Plays the assigned background music when the scene starts; ReplayTheGame loads Scene.Splash
 * through the shared LevelController.
 */
using UnityEngine;
using Alriria.Core;

public class GameEndSceneController : MonoBehaviour {
	
	public AudioClip backgroundMusic;

	void Awake () {

	}
	
	void Start () {

		SingletonMonoBehaviour<AudioController>.shared().Play(this.backgroundMusic);
	}

    public void ReplayTheGame()
    {
        SingletonMonoBehaviour<LevelController>.shared().LoadLevel("Scene.Splash", false);
    }
}
