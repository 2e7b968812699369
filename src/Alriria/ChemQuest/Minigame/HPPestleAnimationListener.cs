/*
 * Receives the pestle's animation events and forwards both the enter and the crush endings to the
 * manager's restartSlider.
 */
using UnityEngine;
namespace Alriria.ChemQuest.Minigame {
	public class HPPestleAnimationListener : MonoBehaviour {
		public MinigameHPBerryCrushingController manager;
		
		public void enterAnimationFinished() {
			manager.restartSlider();
		}

		public void crushAnimationFinished() {
			manager.restartSlider();
		}
	}
}
