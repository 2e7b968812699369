/*
 * Turns on the object's FluidParticleDestroyer when removeFluid is called, then destroys the whole
 * object one second later.
 */
using UnityEngine;
using Alriria.Core;
using Alriria.Core.Fluid;

namespace Alriria.ChemQuest.Minigame {
	public class BeakerAnimationListener : MonoBehaviour
	{
		void Start() {}

		void Update() {}

		//enabling this component causes fluid disappear
		public void removeFluid() {
			base.GetComponent<FluidParticleDestroyer>().enabled = true;
			Destroy (base.gameObject, 1);
		}
	}
}
