/*
 * Lets the player pour fluid from a mortar into two tubes, switching which tube is under the
 * stream by tapping the idle one. A tap only sets target positions. moveTube eases the tubes
 * toward them each physics step with SmoothDamp, and a coroutine later returns the mortar to its
 * start. Each step also counts trigger contacts per container to drive the progress bar and the
 * next button. A pouring sound plays whose volume follows the fluid counter. nextLevel scores each
 * tube's share of the fluid, capping each at half.
 */
using UnityEngine;
using UnityEngine.UI;
using Alriria.Core;
using Alriria.Core.Fluid;
using Alriria.Core.Data;

namespace Alriria.ChemQuest.Minigame
{
	public class MinigameHPFirstDecantationController : MonoBehaviour, IInputManagerDelegate
	{
		//switching tube by tapping
		public LayerMask interactiveLayer;
		public FluidSystem fluidSystem;

		public Image progressBar;
		public Text progressText;
		public Button nextButton;

		public GameObject t1, t2, mortar;
		GameObject currentTube;
		float t1InitX, t2InitX, t1TargetX, t2TargetX;
		Vector2 t1Velocity, t2Velocity;
		float mortarInitY, mortarTargetY;
		Vector2 mortarVelocity;
		public float smoothTime = 1f;

		int tube1Count, tube2Count, mortarCount;

		/// <summary>
		/// X position where t1 is parked while t2 is at the pouring spot.
		/// </summary>
		public float tempTubeX = -5.5f;
		public float tempMortarY = 1.65f;

		public MinigameSFXProfile switchTubeClip;

		//Fluid sound effects
		public FluidCounter fluidCounter;
		public MinigameSFXProfile fluidClip;
		AudioSource fluidAudioSource;

		void Start() {
			// Targets start at the current positions, so nothing moves until the first tap.
			currentTube = t1;
			t1InitX = t1TargetX = t1.transform.position.x;
			t2InitX = t2TargetX = t2.transform.position.x;
			mortarInitY = mortarTargetY = mortar.transform.position.y;
		}
		
		void FixedUpdate() {
			moveTube ();
			updateFillProgress ();


			if (fluidAudioSource == null && fluidCounter.count > 0) {
				fluidAudioSource = SingletonMonoBehaviour<MinigameSFXManager>.shared().play(fluidClip);
			}
			else if (fluidAudioSource && fluidCounter.count == 0) {
				SingletonMonoBehaviour<MinigameSFXManager>.shared().stop(fluidClip, 0.5f);
				fluidAudioSource = null;
			}
			else if (fluidAudioSource && fluidCounter.count > 0) {
				// Volume rises with the counter: a count of 1 gives 0.33, and 3 or more gives full
				// volume.
				fluidAudioSource.volume = Mathf.Clamp01(fluidCounter.count / 3f);
			}
		}

		void moveTube() {
			//smooth movement
			t1.transform.position = Vector2.SmoothDamp (t1.transform.position, new Vector2 (t1TargetX, t1.transform.position.y), ref t1Velocity, smoothTime);
			t2.transform.position = Vector2.SmoothDamp (t2.transform.position, new Vector2 (t2TargetX, t2.transform.position.y), ref t2Velocity, smoothTime);

			//still relatively quick
			mortar.transform.position = Vector2.SmoothDamp (mortar.transform.position, new Vector2 (mortar.transform.position.x, mortarTargetY), ref mortarVelocity, smoothTime / 3f);
		}

		void updateFillProgress() {
			var triggerContacts = fluidSystem.getTriggerContacts ();
			// Counts are rebuilt from the current contacts every step, so fluid that leaves a
			// container stops counting.
			tube1Count = 0;
			tube2Count = 0;
			mortarCount = 0;

			for (int i = 0; i < triggerContacts.Count; i++) {
				if (triggerContacts [i].body.gameObject == mortar) { mortarCount++; }
				else if (triggerContacts [i].body.gameObject == t1) { tube1Count++; }
				else if (triggerContacts [i].body.gameObject == t2) { tube2Count++; }
			}

			int particleCount = tube1Count + tube2Count;
			// Only fluid in the tubes counts: 120 of 400 particles gives 0.3 and "30%". The text
			// uses integer division, so 119 shows "29%".
			progressBar.fillAmount = (float)particleCount / fluidSystem.getParticleCount();
			progressText.text = (particleCount * 100 / fluidSystem.getParticleCount()) + "%";

			// Next is enabled when a tube holds fluid, or when the mortar holds none.
			if (particleCount > 0 || mortarCount == 0) { nextButton.interactable = true; }
			else { nextButton.interactable = false; }
		}
		
		public void touchStateChanged(TouchInput[] touches) {
			//test for only 1 finger
			var touch = touches[0];
			// Uses the touch's end point, and only a Began phase is acted on.
			var ray = Camera.main.ScreenPointToRay(touch.end);

			switch(touch.phase) {
				case TouchPhase.Began:
					// A zero-direction raycast returns the collider lying under that point on the
					// interactive layer.
					RaycastHit2D hit = Physics2D.Raycast(ray.origin, Vector2.zero, 100f, interactiveLayer);
					if (hit) {
						if (hit.collider.gameObject == t1 && currentTube == t2) {
							t1TargetX = t1InitX;
							t2TargetX = t2InitX;
							mortarTargetY = tempMortarY;
							currentTube = t1;
							// Restarting by name cancels any pending return, so the mortar stays
							// raised until smoothTime * 2 after the latest swap.
							StopCoroutine("repositionMortar");
							StartCoroutine ("repositionMortar");

							SingletonMonoBehaviour<MinigameSFXManager>.shared().play(switchTubeClip);
						}
						else if (hit.collider.gameObject == t2 && currentTube == t1) {
							t1TargetX = tempTubeX;
							// t2 takes t1's starting x, the pouring spot, while t1 moves aside to
							// tempTubeX.
							t2TargetX = t1InitX;
							mortarTargetY = tempMortarY;
							currentTube = t2;
							StopCoroutine("repositionMortar");
							StartCoroutine ("repositionMortar");

							SingletonMonoBehaviour<MinigameSFXManager>.shared().play(switchTubeClip);
						}
					}

					break;
			}
		}

		public System.Collections.IEnumerator repositionMortar() {
			yield return new WaitForSeconds (smoothTime * 2);
			mortarTargetY = mortarInitY;
		}

		public void nextLevel() {
			SingletonMonoBehaviour<MinigameSFXManager>.shared().playForButton();

			// Each tube scores up to 5 tenths of all particles. With 400 particles, tube1 at 180
			// gives ceil(4.5) = 5 and tube2 at 60 gives ceil(1.5) = 2, adding 70.
			float perc1 = Mathf.Min(Mathf.Ceil(10f * tube1Count / fluidSystem.getParticleCount()), 5);
			float perc2 = Mathf.Min(Mathf.Ceil(10f * tube2Count / fluidSystem.getParticleCount()), 5);
			ScoreManager.shared().addScore((perc1 + perc2) * 10f, 0.2f);

			FindObjectOfType<ScreenFader>().endScene();
		}
	}
}
