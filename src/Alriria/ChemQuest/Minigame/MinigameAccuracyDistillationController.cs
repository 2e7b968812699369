/*
 * Runs a distillation minigame as four stages, and next() moves it from one stage to the following
 * one. The player first snaps two flasks onto targets and then attaches a hose to the water tap.
 * Next the player heats the rfFluidSystem fluid with a burner, where the gas level and the air
 * hole set the heater rate, and finally turns the tap off. FixedUpdate polls the current stage to
 * drive the button, the flames, the heating and the audio, and touchStateChanged turns taps into
 * hose, gas, air-hole and tap actions. The number of particles collected in cfFluidSystem, set
 * against a target fixed when distillation starts, drives the progress bar and the final score.
 */
using Alriria.Core;
using Alriria.Core.Fluid;
using Alriria.Core.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Alriria.ChemQuest.Minigame
{
    public class MinigameAccuracyDistillationController : MonoBehaviour, IFluidFixtureTriggerListener, IInputManagerDelegate
    {
        public enum LevelState
        {
            ApparatusSetup = 0,
            RubberTubePlacement,
            Distillation,
            AfterDistillation
        }

		// Stage 0 objects
		public SnapTarget rfOrigin;
		public SnapTarget cfOrigin;
		public SnapTarget rfTarget;
		public SnapTarget cfTarget;
		public DraggableSnapObject roundedFlask;
		public DraggableSnapObject conicalFlask;
        public SmoothFollow condensor;
        public Collider2D waterTap;

		// Stage 1 objects
		public Collider2D pipeIn;
		public Collider2D pipeOut;
        public GameObject pipeInConnected;
        public GameObject pipeOutConnected;
        public Transform sinkTapHandle;
        public FluidEmitter lcEmitter;
        public FluidSystem lcFluidSystem;

		// Stage 2 objects
		public Slider thermometer;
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

		// UI
		public Image progressBar;
		public Text progressText;
		public Button nextButton;
        public GameObject instruction2;
        public GameObject instruction3;
        public GameObject instruction4;
        public GameObject instruction5;
        public GameObject instruction6;

        // State
        private LevelState state;
		/// <summary>
		/// Stays set after a hose is connected, so a later Began touch on the water tap calls
		/// next().
		/// </summary>
		private Collider2D selectedPipe;
		/// <summary>
		/// Burner setting from 0 (off) to 3; it indexes both the flame lifetime switch in
		/// FixedUpdate and flameClips.
		/// </summary>
		private int gasLevel;
		/// <summary>
		/// Target count of distillable particles, taken once when distillation starts.
		/// </summary>
		private int fluidCount;
        /// <summary>
        /// Total fixed-step seconds with the heater running; it is never reset, so repeated burner
        /// sessions add up.
        /// </summary>
        private float burnTimer;

        // sfx
        public MinigameSFXProfile placingLiebigClip;
        public MinigameSFXProfile connectingHoseClip;
        public MinigameSFXProfile waterTapClip;
        public MinigameSFXProfile waterOnSinkClip;
        public MinigameSFXProfile bunsenBurnerClip;
        public MinigameSFXProfile airHoleClip;
        public MinigameSFXProfile[] flameClips;
        private MinigameSFXProfile currentFlameClip;
        public MinigameSFXProfile boilClip;
        /// <summary>
        /// Non-null while the boiling loop plays, so that the loop is started or stopped only on a
        /// change and not on every step.
        /// </summary>
        private AudioSource boilAudioSource;
        public FluidCounter condensedCounter;
        public MinigameSFXProfile condensedClip;
        private AudioSource condensedAudioSource;

		void Start()
		{
            // Clears earlier scores so that the three weighted addScore calls in next() (0.3, 0.3,
            // 0.4) make up this run's grade.
            ScoreManager.shared().resetScore();
			rfFluidSystem.fluidSystemDef.densityStrength = 0.1f;
			gasLevel = 0;
            currentFlameClip = flameClips[0];
			state = LevelState.ApparatusSetup;

            // On each fade-out completion the handler destroys the sender's GameObject; OnDestroy
            // removes the handler so the shared controller does not call into this destroyed
            // component.
            AudioController.shared().OnFadeOutComplete += OnFadeOutComplete;
		}
        void OnFadeOutComplete(AudioController sender)
        {
            Destroy(sender.gameObject);
        }

        void OnDestroy()
        {
            AudioController.shared().OnFadeOutComplete -= OnFadeOutComplete;
        }

        void FixedUpdate()
		{
			if (state == LevelState.ApparatusSetup)
			{
				// The markers are re-enabled on every step and then hidden for occupied targets,
				// so lifting a flask off shows its markers again.
				rfTarget.GetComponentInChildren<SpriteRenderer>().enabled = true;
				cfTarget.GetComponentInChildren<SpriteRenderer>().enabled = true;
				if (rfTarget.currentObject != null) 
				{
					rfTarget.GetComponentsInChildren<SpriteRenderer>()[0].enabled = false;
					rfTarget.GetComponentsInChildren<SpriteRenderer>()[1].enabled = false;
				}
				if (cfTarget.currentObject != null) 
				{
					cfTarget.GetComponentsInChildren<SpriteRenderer>()[0].enabled = false;
					cfTarget.GetComponentsInChildren<SpriteRenderer>()[1].enabled = false;
				}

				// Either flask on either target enables Next; which flask went where is scored in
				// next().
				if (rfTarget.currentObject != null && cfTarget.currentObject != null) 
				{
                    nextButton.interactable = true;
                }
                else
                {
                    nextButton.interactable = false;
                }
            }
            else if (state == LevelState.Distillation)
            {
                // The flame particle lifetime encodes the gas level and is reused below as the
                // heat input; level 0 also stops both flames.
                switch (gasLevel)
                {
                    case 0:
                        yellowFlame.Stop();
                        blueFlame.Stop();
                        yellowFlame.startLifetime = blueFlame.startLifetime = 0f;
                        break;
                    case 1:
                        yellowFlame.startLifetime = blueFlame.startLifetime = 0.1f;
                        break;
                    case 2:
                        yellowFlame.startLifetime = blueFlame.startLifetime = 0.2f;
                        break;
                    case 3:
                        yellowFlame.startLifetime = blueFlame.startLifetime = 0.4f;
                        break;
                }
                // The lifetime is multiplied by 150 with the air hole open or by 60 with it
                // closed; for example, level 3 gives 0.4 × 150 = 60 degrees per second open and 24
                // closed.
                heater.degreePerSecond = yellowFlame.startLifetime * (airHole.activeSelf ? 150f : 60f);

                updateFillProgress();

                // The condensing sound starts when any particle is counted and fades out over 0.5
                // s at zero; otherwise its volume is count / 3, so 1 particle gives 0.33 and 3 or
                // more give full volume.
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
                    condensedAudioSource.volume = Mathf.Clamp01(condensedCounter.count / 3f);
                }
			}
		}

		/// <summary>
		/// Scores the stage being left, then moves on; touchStateChanged calls it during
		/// RubberTubePlacement, and it does nothing in Distillation, which the water-tap touch ends
		/// instead.
		/// </summary>
		public void next()
		{
			if (state == LevelState.ApparatusSetup)
			{
                MinigameSFXManager.shared().playForButton();
                MinigameSFXManager.shared().play(placingLiebigClip);

                // determine score for previous state before conducting changes
                if (cfTarget.currentObject == conicalFlask)
                {
                    ScoreManager.shared().addScore(100f, 0.3f);
                }
                else
                {
                    ScoreManager.shared().addScore(0f, 0.3f);
                    cfTarget.swapObject(rfTarget);
                }

                // Removes the origin snap targets and puts both flasks on Unity's Default layer
                // (0).
                Destroy(rfOrigin.gameObject);
				Destroy(cfOrigin.gameObject);

                conicalFlask.gameObject.layer = 0;
                roundedFlask.gameObject.layer = 0;

                StartCoroutine(setupCondensor());

				state = LevelState.RubberTubePlacement;
				nextButton.interactable = false;
                instruction2.SetActive(true);
            }
			else if (state == LevelState.RubberTubePlacement)
			{
                // Only the inlet hose scores; otherwise the inlet connection is forced, so
                // distillation runs with the inlet attached.
                if (pipeInConnected.activeSelf)
                {
                    ScoreManager.shared().addScore(100f, 0.3f);
                }
                else
                {
                    ScoreManager.shared().addScore(0f, 0.3f);

                    pipeInConnected.SetActive(true);
                    pipeOutConnected.SetActive(false);
                    pipeIn.gameObject.SetActive(false);
                    pipeOut.gameObject.SetActive(true);

                    MinigameSFXManager.shared().play(connectingHoseClip);
                }

                // Starts the coolant, shows the tap as open and enables gasTrigger; the water-tap
                // branch of the Distillation touch handler undoes all three.
                lcEmitter.startEmitting();
                sinkTapHandle.eulerAngles = new Vector3(0, 180, 0);
                gasTrigger.SetActive(true);

                // Counts particles whose boiling temperature is below 200 and that lie strictly
                // within ±10 units of the origin on both axes; for example, if 90 particles pass,
                // the bar shows 100% at 90 collected.
                List<FluidParticle> particles = rfFluidSystem.getParticles();
                fluidCount = 0;
                for (int i = 0; i < particles.Count; i++)
                {
                    if (particles[i].boilingTemperature < 200f && particles[i].position.x < 10f && particles[i].position.x > -10f && particles[i].position.y < 10f && particles[i].position.y > -10f)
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
                progressBar.transform.parent.gameObject.SetActive(true);

                state = LevelState.Distillation;
			}
			else if (state == LevelState.AfterDistillation)
            {
                MinigameSFXManager.shared().playForButton();

                //give score
                if(fluidCount == 0 || cfFluidSystem.getParticleCount() == 0)
                {
                    ScoreManager.shared().addScore(0f, 0.4f);
                }
                else if(burnTimer < 30f)
                {
                    ScoreManager.shared().addScore(100f, 0.4f);
                }
                else
                {
                    ScoreManager.shared().addScore(50f, 0.4f);
                }

                ScoreManager.shared().saveGrade("minigameGrade", true, new float[] { 100f, 50f, 0f });

                // Marks the minigame as played, returns to the stored scene and disables the
                // button so the scoring cannot be repeated.
                GameManager.shared().SetMiniGamePlayed(MiniGameType.AccuracyPotion);
                AudioController.shared().Stop();
                LevelController.shared().LoadLevel(GameManager.shared().GamePlayerMiscGameData.scene, false);
                nextButton.interactable = false;
			}
		}

		/// <summary>
		/// Runs each FixedUpdate during Distillation, and its results feed the thermometer, the
		/// boiling loop and the progress bar.
		/// </summary>
		private void updateFillProgress()
		{
            if (heater.degreePerSecond > 0f)
            {
                burnTimer+= Time.fixedDeltaTime;
            }

			List<FluidParticle> particles = rfFluidSystem.getParticles();

            float temp = 0f;
            for (int i = 0; i < particles.Count; i++)
            {
                // With the burner off, each particle cools by 3 degrees per second (25 drops to
                // 24.94 in a 0.02 s step); the clamp keeps every reading between 20 and 100.5.
                if(heater.degreePerSecond == 0f)
                {
                    particles[i].temperature -= Time.fixedDeltaTime * 3f;
                }
                particles[i].temperature = Mathf.Clamp(particles[i].temperature, 20f, 100.5f);
                temp += particles[i].temperature;
            }
            temp /= particles.Count;

            thermometer.value = temp;

            // The boiling loop fades in over 4 s once more than 10 particles remain and the gas is
            // on, and stops over 1 s when either condition fails.
            if (boilAudioSource == null)
            {
                if (particles.Count > 10 && gasLevel > 0)
                {
                    boilAudioSource = MinigameSFXManager.shared().crossFade(null, boilClip, 4f);
                }
            }
            else if (gasLevel == 0 || particles.Count <= 10)
            {
                MinigameSFXManager.shared().stop(boilClip, 1f);
                boilAudioSource = null;
            }

            // Collected over target: for example, 45 of 90 gives 0.5 and the label "50%"; the cast
            // truncates, so 89 of 90 reads 98%, and Image.fillAmount clamps to the range 0 to 1.
            progressBar.fillAmount = (float) cfFluidSystem.getParticleCount() / (float) fluidCount;
            progressBar.fillAmount = Mathf.Max(progressBar.fillAmount, 0f);
            progressText.text = (int) (progressBar.fillAmount * 100) + "%";

            // This same condition, together with the gas being off, also lets the water-tap touch
            // end the stage.
            if(cfFluidSystem.getParticleCount() >= fluidCount && instruction6)
            {
                instruction6.SetActive(true);
            }
		}

        IEnumerator setupCondensor()
        {
            condensor.positionOffset.y = 0f;
            yield return new WaitForSeconds(2f);
        }

		/// <summary>
		/// A contact moves a particle from rfFluidSystem into cfEmitter only when
		/// getTimeSinceLastEmit() exceeds 0.1, so contacts in between leave their particle where it
		/// is.
		/// </summary>
		public void fluidOnTrigger(FluidParticleBodyContact contact)
		{
            if (cfEmitter.getTimeSinceLastEmit() > 0.1f)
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
				// A zero-direction 2D raycast returns the collider under the touch's world point,
				// if there is one.
				Ray ray = Camera.main.ScreenPointToRay(touch.end);
				RaycastHit2D hit = Physics2D.Raycast(ray.origin, Vector2.zero, 100f);

				// Began on a hose selects it; Began on the tap with a hose already selected ends
				// the stage, and next() scores whichever connection is showing.
				if (touch.phase == TouchPhase.Began)
				{
					if (hit.collider == pipeIn || hit.collider == pipeOut) 
					{
						selectedPipe = hit.collider;
					}
					else if (hit.collider == waterTap && selectedPipe)
					{
						next();
                        MinigameSFXManager.shared().play(waterTapClip);
                        MinigameSFXManager.shared().play(waterOnSinkClip);
                    }
				}

                // Releasing over the tap attaches the selected hose and leaves only the other
                // hose's loose collider active, so at most one hose is attached; releasing
                // anywhere else clears the selection and shows both hoses loose.
                if (touch.phase == TouchPhase.Ended && selectedPipe)
				{
					if (hit.collider == waterTap) 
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
						selectedPipe = null;
                        pipeInConnected.SetActive(false);
                        pipeOutConnected.SetActive(false);
                        pipeIn.gameObject.SetActive(true);
						pipeOut.gameObject.SetActive(true);
					}
				}
			}
            else if (state == LevelState.Distillation)
            {
                TouchInput touch = touches[0];
                if (touch.phase == TouchPhase.Began)
                {
                    Ray ray = Camera.main.ScreenPointToRay(touch.end);
                    RaycastHit2D hit = Physics2D.Raycast(ray.origin, Vector2.zero, 100f);
                    if (hit.collider == gasHandle)
                    {
                        // The burner cannot be lit with the air hole open; the sounds below still
                        // play, and the flame loop stays on flameClips[0].
                        if (gasLevel == 0 && airHole.activeSelf)
                        {
                            // do nothing
                        }
                        else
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

                            // The level cycles 1 → 2 → 3 → 0, so flameClips needs at least four
                            // entries.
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
                    else if (hit.collider == airHoleHandle)
                    {
                        // The air hole swaps a burning flame between blue (open) and yellow
                        // (closed), and it changes the heating multiplier even while the burner is
                        // unlit.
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
                    else if (hit.collider == waterTap)
                    {
                        // The tap ends distillation only once the target is collected and the gas
                        // is off; otherwise the touch is ignored without a sound.
                        if (cfFluidSystem.getParticleCount() >= fluidCount && gasLevel == 0)
                        {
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
}
