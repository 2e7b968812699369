/*
 * Runs a sieving minigame through four states. In Choosing a touch picks one sieve, fills it with
 * berries of three sizes and starts a coroutine that enables dragging and sieve mode after one
 * second. In Sieving a time meter fills by one unit per second. When the meter is full the sieve
 * is parked beside the plate, and the game either picks a container itself, when one of the two
 * holds no berries, or waits in Picking for the player to tap one. pickPlate scores the berries in
 * the container that is kept and ends the scene after 1.5 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Alriria.Core;
using Alriria.Core.Data;

namespace Alriria.ChemQuest.Minigame {
	public class MinigameDefenseSievingController : MonoBehaviour, IInputManagerDelegate {
		public enum LevelState {
			Choosing,
			Sieving,
			Picking,
			Ending
		}

		public List<GameObject> sieves;
		public GameObject plate;
		public GameObject berry;
		public Slider timeMeter;

		public GameObject instruction1;
		public GameObject instruction2;
		public GameObject instruction3;

		private GameObject selectedSieve;

		private LevelState state;

		private bool sieveChosen;


		public List<MinigameSFXProfile> choosingSieveClips;
		public List<MinigameSFXProfile> FruitsAppearClips;
		public MinigameSFXProfile finishSievingClip;
		public MinigameSFXProfile pickClip;
		
		/// <summary>
		/// Start keeps this object alive across scene loads.
		/// </summary>
		public GameObject audio;

		// Use this for initialization
		void Start () {
			Singleton<ScoreManager>.shared().resetScore();

			state = LevelState.Choosing;
			selectedSieve = sieves[1];

			DontDestroyOnLoad(audio);
		}

		// Update is called once per frame
		void Update () {
			if (state != LevelState.Sieving) {
				return;
			}

			timeMeter.value += Time.deltaTime;

			// This branch runs only once, because every path below moves the state out of Sieving.
			if (timeMeter.normalizedValue == 1f) {
				selectedSieve.GetComponent<DraggableObject>().enabled	= false;
				selectedSieve.GetComponent<Sieve>().enabled				= false;
				selectedSieve.GetComponent<SmoothFollow>().enabled		= true;

				selectedSieve.GetComponent<SmoothFollow>().positionOffset	= new Vector2(1.67f, 0f);
				selectedSieve.GetComponent<SmoothFollow>().scale			= 0.5f;
				plate.GetComponent<SmoothFollow>().positionOffset.x			= -2.5f;

				timeMeter.gameObject.SetActive(false);

				// GetComponentsInChildren includes the container's own Transform, so a length of 1
				// means it holds no berries; an empty plate keeps the sieve and an empty sieve
				// keeps the plate.
				if (plate.GetComponentsInChildren<Transform>().Length == 1) {
					pickPlate(selectedSieve, plate);
					state = LevelState.Ending;
				} else if (selectedSieve.GetComponentsInChildren<Transform>().Length == 1) {
					pickPlate(plate, selectedSieve);
					state = LevelState.Ending;
				} else {
					state = LevelState.Picking;
					instruction3.SetActive(true);
				}

				SingletonMonoBehaviour<MinigameSFXManager>.shared().play(finishSievingClip);
			}
		}
		
		IEnumerator startSieving() {
			if (instruction1) {
				instruction1.GetComponent<InstructionBox>().touched();
			}
			yield return new WaitForSeconds(1f);

			instruction2.SetActive(true);
			timeMeter.gameObject.SetActive(true);
			
			selectedSieve.GetComponent<Sieve>().inSieveMode = true;
			selectedSieve.GetComponent<DraggableObject>().enabled = true;
			selectedSieve.GetComponent<SmoothFollow>().enabled = false;
			
			state = LevelState.Sieving;
		}
		
		private void initBerries() {
			// Three sizes: 5 large at scale 1.1 within radius 0 to 2.5, 15 medium at 0.75 between
			// 1.3 and 3, and 100 small at 0.3 up to 3.5; Sieve.addBerry lets only those below its
			// sizeThreshold fall through.
			selectedSieve.GetComponent<Sieve>().addBerry(5, 1.1f, 0f, 2.5f);
			selectedSieve.GetComponent<Sieve>().addBerry(15, 0.75f, 1.3f, 3f);
			selectedSieve.GetComponent<Sieve>().addBerry(100, 0.3f, 0f, 3.5f);
		}
		
		public void touchStateChanged(TouchInput[] touches) {
			switch (state) {
				case LevelState.Choosing :
					TouchInput input	= touches[0];
					if (input.phase == TouchPhase.Ended) {
						Ray ray	= Camera.main.ScreenPointToRay(input.end);
						RaycastHit2D hit	= Physics2D.Raycast(ray.origin, ray.direction);
						if (hit) {
							int idx = sieves.IndexOf(hit.collider.gameObject);
							// sieveChosen blocks a second choice during the one-second delay
							// before the state leaves Choosing.
							if (idx >= 0 && !sieveChosen) {
								sieveChosen		= true;
								selectedSieve	= sieves[idx];
								for (int i = 0; i < sieves.Count; i++) {
									if (sieves[i] != selectedSieve) {
										// Moves the sieves that were not chosen upward, out of the
										// way.
										sieves[i].GetComponent<SmoothFollow>().positionOffset.y = 5f;
									}
								}
								selectedSieve.GetComponent<SmoothFollow>().positionOffset.x	= 0f;
								selectedSieve.GetComponent<SmoothFollow>().scale			= 0.8f;
								
								initBerries();
								
								SingletonMonoBehaviour<MinigameSFXManager>.shared().playRandomly(choosingSieveClips);
								SingletonMonoBehaviour<MinigameSFXManager>.shared().playRandomly(FruitsAppearClips);
								
								StartCoroutine(startSieving());
							}
						}
					}
					break;
				case LevelState.Picking :
					TouchInput input2	= touches[0];
					if (input2.phase == TouchPhase.Began) {
						Ray ray	= Camera.main.ScreenPointToRay(input2.end);
						RaycastHit2D hit	= Physics2D.Raycast(ray.origin, ray.direction);
						if (hit) {
							// A hit on any collider other than the sieve keeps the plate.
							if (hit.collider.gameObject == selectedSieve) {
								pickPlate(selectedSieve, plate);
							} else {
								pickPlate(plate, selectedSieve);
							}
							
							SingletonMonoBehaviour<MinigameSFXManager>.shared().play(pickClip);
							
							state = LevelState.Ending;
						}
					}
					break;
			}
		}
		
		/// <summary>
		/// The first argument is the container that is kept and scored, and the second is moved up
		/// and away; the parameter hides the plate field.
		/// </summary>
		private void pickPlate(GameObject plate, GameObject unpickedPlate) {
			plate.GetComponent<SmoothFollow>().positionOffset.x	= 0f;
			unpickedPlate.GetComponent<SmoothFollow>().positionOffset.y = 10f;

			Transform[] berries	= plate.GetComponentsInChildren<Transform>();
			float score			= 0f;
			// Index 0 is the container's own Transform and is skipped; each child wider than 0.5
			// adds 5 and each smaller one subtracts 1, so 20 large and 4 small give 96, and the
			// total is clamped to 0 to 100.
			for (int i = 1; i < berries.Length; i++) {
				if (berries[i].localScale.x > 0.5f) {
					score		+= 5f;
				} else {
					score		-= 1;
				}
			}
			

			Singleton<ScoreManager>.shared().addScore((ObscuredFloat) Mathf.Clamp(score, 0f, 100f), 0.2f);

			StartCoroutine(nextScene());
		}

		private IEnumerator nextScene () {
			yield return new WaitForSeconds(1.5f);

			FindObjectOfType<ScreenFader>().endScene();
		}
	}
}
