/*
 * Runs a two-stage berry-crushing minigame. In Moving the player drops berries into a counter, and
 * next() scores how close the count is to requiredBerries before switching to Crushing. In
 * Crushing a power slider sweeps back and forth while the pestle is idle, and each touch crushes
 * at the slider's current power. restartSlider, called when a pestle animation ends, either
 * resumes the slider or, after three crushes, scores the weak crushes and ends the scene.
 * isPestleAnimated is the lock that these steps share.
 */
using UnityEngine;
using Alriria.Core;
using Alriria.Core.Data;
using UnityEngine.UI;

namespace Alriria.ChemQuest.Minigame {
public class MinigameDefenseBerryCrushingController : MonoBehaviour, IInputManagerDelegate {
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


	private LevelState state;
	private int sliderDirection;
	private	bool isPestleAnimated;
	private int crushCount;
	private int correctCrushPower;
	
	public MinigameSFXProfile weakCrushClip, mediumCrushClip, strongCrushClip;

	// Use this for initialization
	void Start () {
		state = LevelState.Moving;
		
		// Berries past maxBerries are hidden, so only the first maxBerries can be used.
		for (int i = maxBerries; i < berries.Length; i++) {
			berries[i].SetActive(false);
		}

		sliderDirection = 1;
		isPestleAnimated = false;
		crushCount	= 0;
		correctCrushPower = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if (state == LevelState.Moving) {
			if (berryCounter.berryCount > 0) {
				nextButton.interactable = true;
			} else {
				nextButton.interactable = false;
			}
		} else if (state == LevelState.Crushing) {
			if (!isPestleAnimated) {
				powerMeter.value += 1f * Time.deltaTime * sliderDirection;
				// The slider moves one unit per second and reverses when it reaches either end.
				if (powerMeter.value >= powerMeter.maxValue || powerMeter.value <= powerMeter.minValue) {
					sliderDirection *= -1;
				}
			}
		}

		reorderBerries();
	}
	
	private void reorderBerries() {
		foreach (GameObject b in berries) {
			SpriteRenderer sr = b.GetComponent<SpriteRenderer>();
			// Lower berries get a higher sorting order so they draw in front; a y of -1.25 gives
			// 12.
			sr.sortingOrder = (int) (-b.transform.position.y * 10);
		}
	}

	public void next() {
		if (state != LevelState.Moving || berryCounter.berryCount <= 0) {
			return;
		}
		
		SingletonMonoBehaviour<MinigameSFXManager>.shared().playForButton();

		instruction2.SetActive(true);
		powerMeter.gameObject.SetActive(true);

        Camera.main.GetComponent<SmoothFollow>().positionOffset = new Vector3(1f, -0.5f, -10f);
		Camera.main.GetComponent<CameraSmoothZoom>().zoom = 1.33f;

		Berry[] berries = GameObject.FindObjectsOfType<Berry>();
		foreach (Berry b in berries) {
			// Removes only the Berry components; the berry GameObjects stay in the scene.
			Destroy(b);
		}

		nextButton.interactable = false;
		// Locks the slider and touches until the enter animation ends and restartSlider runs.
		isPestleAnimated = true;
			
		pestleAnim.SetTrigger("enter");

		float count = (float)berryCounter.berryCount;
		float required = (float)requiredBerries;
		// The score falls with distance from the target count: 4 berries against 5 required gives
		// (1 - 1/5) * 100 = 80, and 10 against 5 gives 0.
		Singleton<ScoreManager>.shared().addScore((ObscuredFloat) ((1f - Mathf.Abs(count - required)/required) * 100f), 0.2f);

		state = LevelState.Crushing;
	}

	public void touchStateChanged(TouchInput[] touches) {
		if (state != LevelState.Crushing || isPestleAnimated) {
			return;
		}

		crushBerries();
	}

	private void crushBerries() {
		isPestleAnimated	= true;

		pestleAnim.SetTrigger("crush");
		crushCount++;

		
		// Only crushes below half power count as correct.
		if (powerMeter.normalizedValue < 0.5) {
			pestleAnim.SetInteger("strength", 1);
			correctCrushPower++;
			
			SingletonMonoBehaviour<MinigameSFXManager>.shared().play(weakCrushClip);
		} else if (powerMeter.normalizedValue < 0.79) {
			pestleAnim.SetInteger("strength", 2);
			
			SingletonMonoBehaviour<MinigameSFXManager>.shared().play(mediumCrushClip);
		} else {
			pestleAnim.SetInteger("strength", 3);
			
			SingletonMonoBehaviour<MinigameSFXManager>.shared().play(strongCrushClip);
		}
	}

	public void restartSlider () {
		if (crushCount >= 3) {
			// Uses float division, so 2 correct crushes give 100 * 2 / 3 ≈ 66.7.
			Singleton<ScoreManager>.shared().addScore((ObscuredFloat) (100f * correctCrushPower/3), 0.2f);

			FindObjectOfType<ScreenFader>().endScene();
		} else {
			isPestleAnimated	= false;
		}
	}
}
}
