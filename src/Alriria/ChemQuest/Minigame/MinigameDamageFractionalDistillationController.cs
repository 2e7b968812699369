/*
 * Runs a fractional distillation minigame through four stages held in state: placing flasks and
 * column on snap targets, choosing which hose end goes to the tap, heating with a burner until
 * enough distillate is collected, and grading. next() scores the finished stage, corrects wrong
 * placements and advances; FixedUpdate polls the current stage each physics tick;
 * touchStateChanged turns raycast taps on 2D colliders into hose, gas, air hole and tap actions.
 * Hot particles reaching the fluid trigger move from the round flask's system to the conical
 * flask's emitter, and updateFillProgress compares that count with the quota fluidCount for the
 * meter and the final grade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Alriria.Core;
using Alriria.Core.Fluid;
using Alriria.Core.Data;

namespace Alriria.ChemQuest.Minigame
{
	public class MinigameDamageFractionalDistillationController : MonoBehaviour, IFluidFixtureTriggerListener, IInputManagerDelegate
	{

		// Objects to snap fit
		public SnapTarget rfOrigin;
		public SnapTarget cfOrigin;
		public SnapTarget rfTarget;
		public SnapTarget cfTarget;
		public DraggableSnapObject roundedFlask;
		public DraggableSnapObject conicalFlask;
		public SmoothFollow condensor;

		// Tap box to choose hose side
		public Collider2D waterTap;
		public Collider2D pipeIn;
		public Collider2D pipeOut;
		public GameObject pipeInConnected;
		public GameObject pipeOutConnected;

		public Transform sinkTapHandle;
		public FluidEmitter lcEmitter;
		public FluidSystem lcFluidSystem;
		public UnityEngine.UI.Slider thermometer;

		// Fire elements
		public Collider2D gasHandle;
		public Collider2D airHoleHandle;
		public ParticleSystem yellowFlame;
		public ParticleSystem blueFlame;
		public GameObject airHole;

		public FluidSystem rfFluidSystem;
		public FluidHeater heater;

		public FluidEmitter cfEmitter;
		public FluidSystem cfFluidSystem;

		public GameObject gasTrigger;

		// Fill quota
		public UnityEngine.UI.Image fillMeter;
		public UnityEngine.UI.Text fillText;

		public SnapTarget fcOrigin;
		public SnapTarget fcTarget1;
		public SnapTarget fcTarget2;
		public DraggableSnapObject fractionatingColumn;


		public UnityEngine.UI.Button nextButton;
		public GameObject instruction2;
		public GameObject instruction3;
		public GameObject instruction4;
		public GameObject instruction5;
		public GameObject instruction6;

		public enum LevelState
		{
			ApparatusSetup,
			RubberTubePlacement,
			Distillation,
			AfterDistillation
		}

		/// <summary>
		/// Current stage; FixedUpdate, next and touchStateChanged all branch on it, and only next
		/// and the final tap in Distillation change it.
		/// </summary>
		LevelState state;

		// Track which end of the hose 
		Collider2D selectedPipe;

		/// <summary>
		/// Burner setting: 0 is off, 1 to 3 give longer flame particle lifetimes. It also indexes
		/// flameClips, which therefore needs at least four entries.
		/// </summary>
		int gasLevel;

		/// <summary>
		/// Quota of distillable particles counted when the hose stage ends; the fill meter and
		/// final grade compare the conical flask's count against it.
		/// </summary>
		int fluidCount;
		/// <summary>
		/// Seconds of fixed time with the heater running; under 30 earns the full final score.
		/// </summary>
		float burnTimer;

		public MinigameSFXProfile placingLiebigClip;
		public MinigameSFXProfile connectingHoseClip;
		public MinigameSFXProfile waterTapClip;
		public MinigameSFXProfile waterOnSinkClip;
		public MinigameSFXProfile bunsenBurnerClip;
		public MinigameSFXProfile airHoleClip;

		public MinigameSFXProfile[] flameClips;
		/// <summary>
		/// Loop clip matching the current gasLevel, kept so the next level change can cross-fade
		/// from it.
		/// </summary>
		private MinigameSFXProfile currentFlameClip;

		public MinigameSFXProfile boilClip;
		private AudioSource boilAudioSource;

		public FluidCounter condensedCounter;
		public MinigameSFXProfile condensedClip;
		private AudioSource condensedAudioSource;

		private void Start()
		{
			ScoreManager.shared().resetScore();

			rfFluidSystem.fluidSystemDef.densityStrength = 0.1f;

			gasLevel = 0;

			currentFlameClip = flameClips[0];

			state = LevelState.ApparatusSetup;

			// Removed again in OnDestroy so the shared controller's event stops calling into this
			// object once it is gone.
			AudioController.shared().OnFadeOutComplete += OnFadeOutComplete;
		}

		private void OnFadeOutComplete(AudioController sender)
		{
			// When the shared audio controller finishes fading out, its whole game object is
			// destroyed.
			Destroy(sender.gameObject);
		}

		private void OnDestroy()
		{
			AudioController.shared().OnFadeOutComplete -= OnFadeOutComplete;
		}


		void FixedUpdate()
		{
			if (state == LevelState.ApparatusSetup)
			{
				// The first sprite of each flask target is re-enabled every tick and hidden again
				// below while the target is occupied, so the marker reappears as soon as a flask
				// is dragged away.
				rfTarget.GetComponentInChildren<SpriteRenderer>().enabled = true;
				cfTarget.GetComponentInChildren<SpriteRenderer>().enabled = true;

				// The column slot beside a flask exists only while that flask is placed; if the
				// flask leaves, a column on that slot is sent back to its origin before the slot
				// is hidden.
				if (rfTarget.currentObject != null)
				{
					rfTarget.GetComponentsInChildren<SpriteRenderer>()[0].enabled = false;
					rfTarget.GetComponentsInChildren<SpriteRenderer>()[1].enabled = false;
					fcTarget1.gameObject.SetActive(true);
				}
				else
				{
					if (fcTarget1.currentObject == fractionatingColumn)
					{
						fcTarget1.swapObject(fcOrigin);
					}
					fcTarget1.gameObject.SetActive(false);
				}

				if (cfTarget.currentObject != null)
				{
					cfTarget.GetComponentsInChildren<SpriteRenderer>()[0].enabled = false;
					cfTarget.GetComponentsInChildren<SpriteRenderer>()[1].enabled = false;

					fcTarget2.gameObject.SetActive(true);
				}
				else
				{
					if (fcTarget2.currentObject == fractionatingColumn)
					{
						fcTarget2.swapObject(fcOrigin);
					}
					fcTarget2.gameObject.SetActive(false);
				}

				// Next becomes usable only with both flask targets filled and the column on either
				// column slot.
				if (rfTarget.currentObject != null && cfTarget.currentObject != null)
				{
					if (fcTarget1.currentObject != null || fcTarget2.currentObject != null)
					{
						nextButton.interactable = true;
					}
					else
					{
						nextButton.interactable = false;
					}
				}
				else
				{
					nextButton.interactable = false;
				}

			}

			else if (state == LevelState.Distillation)
			{
				// Flame size per gas level; level 0 also stops both particle systems.
				switch (gasLevel)
				{
					case 0:
						yellowFlame.Stop();
						blueFlame.Stop();
						yellowFlame.startLifetime = 0;
						blueFlame.startLifetime = 0;

						break;
					case 1:
						yellowFlame.startLifetime = 0.1f;
						blueFlame.startLifetime = 0.1f;
						break;
					case 2:
						yellowFlame.startLifetime = 0.2f;
						blueFlame.startLifetime = 0.2f;
						break;
					case 3:
						yellowFlame.startLifetime = 0.4f;
						blueFlame.startLifetime = 0.4f;
						break;
				}

				// Heating rate follows flame lifetime and the air hole: level 3 gives 0.4 * 150 =
				// 60 degrees per second with the hole open and 0.4 * 60 = 24 with it closed; level
				// 0 gives 0. The yellow flame's lifetime stands for both, since both flames are
				// set alike above.
				heater.degreePerSecond = yellowFlame.startLifetime * (airHole.activeSelf ? 150 : 60);

				updateFillProgress();

				//Distillation Sfx (bubbling and condensed towards beginning of pipe)
				if (condensedAudioSource == null && condensedCounter.count > 0)
				{
					condensedAudioSource = MinigameSFXManager.shared().play(condensedClip);
				}
				else if (condensedAudioSource && condensedCounter.count == 0)
				{
					MinigameSFXManager.shared().stop(condensedClip, 0.5f);
					condensedAudioSource = null;
				}
				else if (condensedAudioSource && condensedCounter.count > 0)
				{
					// Volume grows with the condensed count and saturates at three: one particle
					// plays at about 0.33, three or more at full volume.
					condensedAudioSource.volume = Mathf.Clamp01(condensedCounter.count / 3.0f);
				}
			}
		}

		public void next()
		{
			if (state == LevelState.ApparatusSetup)
			{
				MinigameSFXManager.shared().playForButton();
				MinigameSFXManager.shared().play(placingLiebigClip);

				// Setup adds two weighted entries: the conical flask on its target, then the
				// column on the slot by the matching flask, which is fcTarget2 when the flasks
				// were swapped. swapObject is called between fcTarget1 and fcTarget2 whenever the
				// column was found on fcTarget2, and between cfTarget and rfTarget when the flasks
				// were wrong.
				if (cfTarget.currentObject == conicalFlask)
				{
					ScoreManager.shared().addScore(100, 0.2f);

					if (fcTarget1.currentObject == fractionatingColumn)
					{
						ScoreManager.shared().addScore(100, 0.2f);
					}
					else
					{
						ScoreManager.shared().addScore(0, 0.2f);
						fcTarget1.swapObject(fcTarget2);
					}
				}
				else
				{
					ScoreManager.shared().addScore(0, 0.2f);

					if (fcTarget2.currentObject == fractionatingColumn)
					{
						ScoreManager.shared().addScore(100, 0.2f);
						fcTarget1.swapObject(fcTarget2);
					}
					else
					{
						ScoreManager.shared().addScore(0, 0.2f);
					}

					cfTarget.swapObject(rfTarget);
				}

				// Origins are removed and the three objects move to layer 0 (Default) once
				// placement is final.
				Destroy(rfOrigin.gameObject);
				Destroy(cfOrigin.gameObject);
				Destroy(fcOrigin.gameObject);
				conicalFlask.gameObject.layer = 0;
				roundedFlask.gameObject.layer = 0;
				fractionatingColumn.gameObject.layer = 0;

				StartCoroutine(setupCondensor());

				state = LevelState.RubberTubePlacement;

				nextButton.interactable = false;

				instruction2.SetActive(true);
			}

			else if (state == LevelState.RubberTubePlacement)
			{
				// Reached from a press on the water tap while a hose end is selected; only pipe-in
				// on the tap scores, otherwise the hose is switched to the pipe-in connection
				// before continuing.
				if (pipeInConnected.activeSelf)
				{
					ScoreManager.shared().addScore(100, 0.2f);
				}
				else
				{
					ScoreManager.shared().addScore(0, 0.2f);
					pipeInConnected.SetActive(true);
					pipeOutConnected.SetActive(false);

					pipeIn.gameObject.SetActive(false);
					pipeOut.gameObject.SetActive(true);

					MinigameSFXManager.shared().play(connectingHoseClip);
				}

				lcEmitter.startEmitting();

				sinkTapHandle.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);

				gasTrigger.SetActive(true);

				//Calculate total fluid
				List<FluidParticle> fps = rfFluidSystem.getParticles();

				// The quota counts round-flask particles with a boiling point below 90 that lie
				// inside the square from -10 to 10 on x and y; with 20 such particles, 20 must be
				// collected.
				fluidCount = 0;
				for (int i = 0; i < fps.Count; i++)
				{
					if (fps[i].boilingTemperature < 90 && 
						fps[i].position.x < 10 &&
						fps[i].position.x > -10 &&
						fps[i].position.y < 10 &&
						fps[i].position.y > -10)
					{
						fluidCount++;
					}
				}

				if (instruction3)
				{
					instruction3.GetComponent<InstructionBox>().touched();
				}

				instruction4.SetActive(true);

				thermometer.gameObject.SetActive(true);
				fillMeter.transform.parent.gameObject.SetActive(true);

				state = LevelState.Distillation;
			}
			else if (state == LevelState.AfterDistillation)
			{
				MinigameSFXManager.shared().playForButton();

				// Final entry, weight 0.4: 0 for overfilling, an empty quota or nothing collected;
				// otherwise 100 if the burner ran under 30 seconds, else 50. With 0.2 + 0.2 from
				// setup and 0.2 from the hose, the weights over the game sum to 1.0.
				if (cfFluidSystem.getParticleCount() > fluidCount || fluidCount == 0 || cfFluidSystem.getParticleCount() == 0)
				{
					ScoreManager.shared().addScore(0, 0.4f);
				}
				else if (burnTimer < 30)
				{
					ScoreManager.shared().addScore(100, 0.4f);
				}
				else
				{
					ScoreManager.shared().addScore(50, 0.4f);
				}

				// save the score after all possible updates
				ScoreManager.shared().saveGrade(
					"minigameGrade",
					true, // data to be saved to cloud after this call
					new float[] { 100, 50, 0 } // thresholds, last entry is the minimum score
				);

				// mark mini-game as completed
				GameManager.shared().SetMiniGamePlayed(MiniGameType.DamagePotion);
				AudioController.shared().Stop();
				// Returns to the scene stored in the player's misc game data; the button is
				// disabled so it cannot be pressed again while loading.
				LevelController.shared().LoadLevel(GameManager.shared().GamePlayerMiscGameData.scene, false);
				nextButton.interactable = false;
			}
		}

		void updateFillProgress()
		{
			if (heater.degreePerSecond > 0)
			{
				// Counts only while the heater has a positive rate, that is while the burner is
				// lit.
				burnTimer += Time.fixedDeltaTime;
			}

			float temp = 0;
			List<FluidParticle> fps = rfFluidSystem.getParticles();
			// Particle temperature is capped at 79 until the quota is reached, then at 100.5.
			// Since fluidOnTrigger moves only particles hotter than their boiling point, a
			// particle boiling at 78 can pass before the quota, while one boiling at 100 can pass
			// only after it, which is how overfilling becomes possible.
			float maxTemp = (cfFluidSystem.getParticleCount() < fluidCount) ? 79.0f : 100.5f;

			for (int i = 0; i < fps.Count; i++)
			{
				if (heater.degreePerSecond == 0)
				{
					// With the burner off, particles cool 3 degrees per second, never below the
					// clamp floor of 20.
					fps[i].temperature -= Time.fixedDeltaTime * 3.0f;
				}
				fps[i].temperature = Mathf.Clamp(fps[i].temperature, 20.0f, maxTemp);
				temp += fps[i].temperature;
			}
			// The thermometer shows the mean; an empty flask divides by 1 and reads 0.
			temp /= (fps.Count > 0 ? fps.Count : 1);
			thermometer.value = temp;

			//Distillation Sfx (bubbling and condensed towards beginning of pipe)
			if (boilAudioSource == null)
			{
				// The boiling sound runs only while the burner is lit and more than 10 particles
				// remain.
				if (fps.Count > 10 && gasLevel > 0)
				{
					boilAudioSource = MinigameSFXManager.shared().crossFade(null, boilClip, 4);
				}
			}
			else if (gasLevel == 0 || fps.Count <= 10)
			{
				MinigameSFXManager.shared().stop(boilClip, 1.0f);
				boilAudioSource = null;
			}

			// Fill is collected over quota: 15 of 20 gives 0.75 and shows 75%; once above the
			// quota, meter and text turn red.
			fillMeter.fillAmount = ((float)cfFluidSystem.getParticleCount() / (float)fluidCount);
			fillMeter.fillAmount = Mathf.Max(fillMeter.fillAmount, 0);
			fillText.text = (int)(fillMeter.fillAmount * 100.0f) + "%";

			if (cfFluidSystem.getParticleCount() > fluidCount)
			{
				fillText.color = fillMeter.color = Color.red;
			}

			if (cfFluidSystem.getParticleCount() >= fluidCount && instruction6) 
			{
				instruction6.SetActive(true);
			}
		}

		/// <summary>
		/// Drops the condenser's vertical follow offset to 0 and reveals the tap collider used in
		/// the hose stage.
		/// </summary>
		IEnumerator setupCondensor()
		{
			condensor.positionOffset.y = 0;
			waterTap.gameObject.SetActive(true);
			yield return new WaitForSeconds(2.0f);
		}

		public void fluidOnTrigger(FluidParticleBodyContact contact)
		{
			// At most one particle moves per 0.1 seconds of emitter time: a particle past its
			// boiling point that touches the trigger is removed from the round flask and one is
			// emitted into the conical flask.
			if (cfEmitter.getTimeSinceLastEmit() > 0.1f && contact.fp.temperature > contact.fp.boilingTemperature)
			{
				rfFluidSystem.destroyParticle(contact.fp, true);
				cfEmitter.burst(1);
			}
		}

		public void touchStateChanged(TouchInput[] touches)
		{
			if (state == LevelState.RubberTubePlacement)
			{

				TouchInput touch = touches[0];

				var ray = Camera.main.ScreenPointToRay(touch.end);
				RaycastHit2D rc = Physics2D.Raycast(ray.origin, Vector2.zero, 100);

				// A hose end is picked by pressing on pipeIn or pipeOut; releasing over the tap
				// connects it in the Ended branch, and a later press on the tap while an end is
				// still selected finishes the stage through next().
				if (touch.phase == TouchPhase.Began)
				{
					if (rc.collider == pipeIn || rc.collider == pipeOut)
					{
						selectedPipe = rc.collider;
					}
					else if (rc.collider == waterTap && selectedPipe) {
						next();
						MinigameSFXManager.shared().play(waterTapClip);
						MinigameSFXManager.shared().play(waterOnSinkClip);
					}
				}
				if (touch.phase == TouchPhase.Ended)
				{
					if (selectedPipe)
					{
						if (rc.collider == waterTap)
						{
							if (selectedPipe == pipeIn)
							{
								pipeInConnected.SetActive(true);
								pipeOutConnected.SetActive(false);

								pipeIn.gameObject.SetActive(false);
								pipeOut.gameObject.SetActive(true);
									
								MinigameSFXManager.shared().play(connectingHoseClip);
							}
							else
							{
								pipeInConnected.SetActive(false);
								pipeOutConnected.SetActive(true);

								pipeIn.gameObject.SetActive(true);
								pipeOut.gameObject.SetActive(false);

								MinigameSFXManager.shared().play(connectingHoseClip);
							}

							if (instruction2)
							{
								instruction2.GetComponent<InstructionBox>().touched();
							}
							if (instruction3)
							{
								instruction3.SetActive(true);
							}
						}
						else
						{
							// Releasing anywhere else drops the selection and shows both ends
							// unconnected.
							selectedPipe = null;

							pipeInConnected.SetActive(false);
							pipeOutConnected.SetActive(false);

							pipeIn.gameObject.SetActive(true);
							pipeOut.gameObject.SetActive(true);
						}
					}
				}
			}

			else if (state == LevelState.Distillation)
			{

				TouchInput touch = touches[0];

				if (touch.phase == TouchPhase.Began)
				{
					var ray = Camera.main.ScreenPointToRay(touch.end);
					RaycastHit2D rc = Physics2D.Raycast(ray.origin, Vector2.zero, 100);

					if (rc.collider == gasHandle)
					{
						// The burner can only be lit with the air hole closed; once lit, presses
						// step the level 1, 2, 3 and then back to 0. The click and the flame clip
						// cross-fade play even when lighting is refused.
						if (gasLevel != 0 || !airHole.activeSelf)
						{
							if (gasLevel == 0)
							{
								yellowFlame.Play();
								if (instruction5)
								{
									instruction5.SetActive(true);
								}
								if (instruction4)
								{
									instruction4.GetComponent<InstructionBox>().touched();
								}
							}
							gasLevel++;
							if (gasLevel > 3)
							{
								gasLevel = 0;
							}
						}

						MinigameSFXManager.shared().play(bunsenBurnerClip);
						MinigameSFXManager.shared().crossFade(currentFlameClip, flameClips[gasLevel], 0.3f);
						currentFlameClip = flameClips[gasLevel];
					}
					else if (rc.collider == airHoleHandle)
					{
						// Toggling the air hole while lit swaps between the blue and yellow flame;
						// while off, it only changes the heating multiplier used in FixedUpdate.
						airHole.SetActive(!airHole.activeSelf);
						if (gasLevel > 0)
						{
							if (airHole.activeSelf)
							{
								blueFlame.Play();
								yellowFlame.Stop();
							}
							else
							{
								yellowFlame.Play();
								blueFlame.Stop();
							}
						}

						MinigameSFXManager.shared().play(airHoleClip);
					}
					else if (rc.collider == waterTap &&
						fluidCount <= cfFluidSystem.getParticleCount() &&
						gasLevel == 0)
					{
						// Closing the tap ends distillation, allowed only once the quota is met
						// and the burner is off; Next then leads to the final grading.
						lcEmitter.stopEmitting();

						sinkTapHandle.eulerAngles = Vector3.zero;

						gasTrigger.SetActive(false);

						nextButton.interactable = true;

                        state = LevelState.AfterDistillation;

						MinigameSFXManager.shared().play(waterTapClip);
						MinigameSFXManager.shared().stop(waterOnSinkClip, 0.2f);
					}
				}
			}
		}
	}
}
