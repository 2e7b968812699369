/*
 * Runs a two-phase berry minigame. While Moving, berries are counted by berryCounter, and next()
 * becomes usable once at least one is counted. next() scores that count against requiredBerries,
 * moves and zooms the camera, and brings in the pestle. While Crushing, the power meter sweeps
 * back and forth, and each touch triggers a crush graded by the meter's position. The end of each
 * crush animation calls restartSlider, which after three crushes scores the correct ones and ends
 * the scene. isPestleAnimated holds back both the sweep and touch input while an animation plays.
 */
using UnityEngine;
using UnityEngine.UI;
using Alriria.Core;
using Alriria.Core.Fluid;
using Alriria.Core.Data;
using Alriria.ChemQuest;

namespace Alriria.ChemQuest.Minigame
{
	public class MinigameHPBerryCrushingController : MonoBehaviour, IInputManagerDelegate
	{
		public enum LevelState {
			Moving,
			Crushing
		}
		
		public GameObject[] berries;
		public Slider powerMeter;
		public Button nextButton;
		public Animator pestleAnim;
		public BerryCounter berryCounter;

		public int requiredBerries;
		public int maxBerries;

		public GameObject instruction2;

		LevelState state;
		int sliderDirection;
		bool isPestleAnimated;
		int crushCount;
		int correctCrushPower;

		public GameObject Audio;

		//SFX
		public MinigameSFXProfile weakCrushClip, mediumCrushClip, strongCrushClip;

		void Start() {
			ScoreManager.shared ().resetScore();
			state = LevelState.Moving;
			// Hides every berry from index maxBerries upward, so only the first maxBerries take
			// part.
			for (int i = maxBerries; i < berries.Length; i++) { berries [i].SetActive (false); }
			sliderDirection = 1;
			isPestleAnimated = false;
			crushCount = 0;
			correctCrushPower = 0;

			DontDestroyOnLoad (Audio);
		}

		void Update() {
			if (state == LevelState.Moving) {
				if (berryCounter.berryCount > 0) { nextButton.interactable = true; }
				else { nextButton.interactable = false; }
			}
			else if (state == LevelState.Crushing && !isPestleAnimated) {
				powerMeter.value += Time.deltaTime * sliderDirection;
				// Slider clamps its value to its range, so the meter reaches an end exactly and
				// then reverses, sweeping at one unit per second.
				if (powerMeter.value >= powerMeter.maxValue || powerMeter.value <= powerMeter.minValue) { sliderDirection *= -1; }
			}

			reorderBerries ();
		}

		void reorderBerries() {
			//based on position on y-axis (inversed)
			foreach (GameObject berry in berries) {
				SpriteRenderer spriteRend = berry.GetComponent<SpriteRenderer> ();
				// Lower berries draw on top: y = 1.2 gives order -12 and y = -0.5 gives 5.
				spriteRend.sortingOrder = (int) (-(berry.transform.position.y) * 10);
			}
		}
		public void next() {
			if (state == LevelState.Moving && berryCounter.berryCount > 0) {
				SingletonMonoBehaviour<MinigameSFXManager>.shared().playForButton();

				instruction2.SetActive(true);

				powerMeter.gameObject.SetActive (true);

				//change camera position and zoom
				GameObject mainCam = Camera.main.gameObject;
				mainCam.GetComponent<SmoothFollow> ().positionOffset = new Vector3 (1.9f, -0.5f, -10);
				mainCam.GetComponent<CameraSmoothZoom> ().zoom = 1.33f;

				//destroy whole berries
				Berry[] berries = FindObjectsOfType<Berry> ();
				for (int i = 0; i < berries.Length; i++) {
					// Destroy on a component removes only the Berry script; the berry game objects
					// and sprites stay in the scene.
					Destroy (berries [i]);
				}

				//animate pestle
				nextButton.interactable = false;
				// Stays true until restartSlider clears it, so the meter does not sweep and
				// touches do nothing during the pestle's entry.
				isPestleAnimated = true;
				pestleAnim.SetTrigger ("enter");

				// The berry count is compared with the requirement. With requiredBerries 4, a
				// count of 6 gives 1 - 2/4 = 0.5, adding 50, while an exact count adds 100.
				ScoreManager.shared().addScore((1 - Mathf.Abs(berryCounter.berryCount - requiredBerries) / (float)requiredBerries) * 100, 0.2f);
				state = LevelState.Crushing;
			}
		}

		/// <summary>
		/// Any touch change while idle in the Crushing phase starts a crush; the touches themselves
		/// are not read.
		/// </summary>
		public void touchStateChanged(TouchInput[] touches) {
			if (state == LevelState.Crushing && !isPestleAnimated) {
				crushBerries ();
			}
		}

		/// <summary>
		/// The meter's normalized value picks the strength. Below 0.5 is weak, from 0.5 up to 0.79
		/// is correct and counts toward correctCrushPower, and 0.79 or more is strong.
		/// </summary>
		void crushBerries() {
			isPestleAnimated = true;
			pestleAnim.SetTrigger ("crush");
			crushCount++;

			//PestleNotch animates depending on new power level - strength - calculated by powerMeter's value
			//change to int indicating strength of crush
			//0 - No crush
			//1 - Weak crush
			//2 - Correct crush
			//3 - Strong crush
			if (powerMeter.normalizedValue < 0.5f) { pestleAnim.SetInteger ("strength", 1); SingletonMonoBehaviour<MinigameSFXManager>.shared().play(weakCrushClip); }
			else if (powerMeter.normalizedValue < 0.79f) { pestleAnim.SetInteger ("strength", 2); correctCrushPower++; SingletonMonoBehaviour<MinigameSFXManager>.shared().play(mediumCrushClip); }
			else { pestleAnim.SetInteger ("strength", 3); SingletonMonoBehaviour<MinigameSFXManager>.shared().play(strongCrushClip); }
		}

		//called at the end of the crush animation
		public void restartSlider() {
			// On the third crush the correct ones are scored: two correct crushes add 100 * 2 / 3
			// ≈ 66.7, and then the fader ends the scene.
			if (crushCount >= 3) {
				ScoreManager.shared().addScore(100 * correctCrushPower / 3f, 0.2f);
				FindObjectOfType<ScreenFader> ().endScene ();
			}
			else { isPestleAnimated = false; }
		}
	}
}
