/*
 * Loads saved data on start, and lets buttons change scene by setting the ScreenFader's next scene
 * and ending the current one.
 */
using Alriria.Core;
using UnityEngine;
using Alriria.Core.Data;

namespace Alriria.ChemQuest.Minigame {
	public class MinigameSelectionController : MonoBehaviour
	{
		void Start() {
			DataManager.defaultManager.load("hahaa.dat");
		}

		public void gotoScene(string sceneName) {
			FindObjectOfType<ScreenFader>().nextScene = sceneName;
			FindObjectOfType<ScreenFader>().endScene();
		}
	}
}
