/*
 * Button handler that loads "Scene.Mainmenu" through the shared LevelController.
 */
using UnityEngine;
using Alriria.Core;

public class GameOverWindowController : MonoBehaviour {

	public void ButtonOnClick()
	{
		SingletonMonoBehaviour<LevelController>.shared().LoadLevel("Scene.Mainmenu", false);
	}
}
