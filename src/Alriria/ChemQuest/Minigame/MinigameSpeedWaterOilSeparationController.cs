/*
 * Runs a two-stage water-and-oil separation minigame on top of a particle fluid simulation. In
 * Decantation, pouring any fluid into the separating funnel unlocks the next step, removes the
 * funnel and starts stiffening the fluid's density force. In Separation, the player taps a knob to
 * toggle the funnel opening, and each fixed step recounts which particles touch the conical flask.
 * That count drives the fill meter and the final grade. Fluid sound follows a per-stage particle
 * counter, and next() moves Decantation to Separation and then scores and leaves the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using Alriria.Core;
using Alriria.Core.Data;
using Alriria.Core.Fluid;

namespace Alriria.ChemQuest.Minigame
{
    public class MinigameSpeedWaterOilSeparationController : MonoBehaviour, IInputManagerDelegate
    {
        public enum LevelState
        {
            Decantation,
            Separation
        }

        public LayerMask interactiveLayer;
        public FluidSystem fluidSystem;
        public Button nextButton;

        public Animator beakerAnim;
        public GameObject separatingFunnel;
        public GameObject conicalFlask;

        public GameObject funnelOpening;
        public BoxCollider2D funnelOpeningKnob;
        public Sprite funnelOpeningOff;
        public Sprite funnelOpeningOn;

        public Image fillMeter;
        public Text fillText;

        public GameObject instruction2;

        /// <summary>
        /// Only moves forward: next() switches Decantation to Separation, and nothing switches it
        /// back.
        /// </summary>
        LevelState state;

        /// <summary>
        /// These three counts are cleared and rebuilt from trigger contacts on every
        /// updateFillProgress call, so they show the current step only and never add up over time.
        /// </summary>
        int sfCount = 0;
        int waterCount = 0;
        int oilCount = 0;
        /// <summary>
        /// Stays zero until calcWater has run 0.25 s after Start.
        /// </summary>
        int totalWater = 0;

        /// <summary>
        /// Once set it is never cleared, so the density ramp keeps running through Separation.
        /// </summary>
        bool raiseDensityStrength = false;
        
        public FluidCounter fluid1Counter;
        public MinigameSFXProfile fluid1Clip;
        AudioSource fluidAudioSource;

        public MinigameSFXProfile openFunnelClip;
        public MinigameSFXProfile closeFunnelClip;

        public FluidCounter fluid2Counter;
        public MinigameSFXProfile fluid2Clip;

        void Start()
        {
            ScoreManager.shared().resetScore();

            state = LevelState.Decantation;
            fluidSystem.fluidSystemDef.densityStrength = 0.05f;

            StartCoroutine(calcWater());

            // The handler destroys the object that finished fading, and OnDestroy removes it so a
            // later fade can't reach this destroyed controller.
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

        IEnumerator calcWater()
        {
            // The delay lets the fluid system create its particles before they are counted.
            yield return new WaitForSeconds(0.25f);

            List<FluidParticle> fp = fluidSystem.getParticles();
            for (int i = 0; i < fp.Count; i++)
            {
                // Particles with mass exactly 1 count as water here and in updateFillProgress;
                // every other mass that reaches the flask counts as oil.
                if (fp[i].mass == 1f)
                    totalWater++;
            }
        }

        void FixedUpdate()
        {
            updateFillProgress();

            // While the opening object is active the knob shows the off sprite, and while it is
            // hidden the knob shows the on sprite.
            if (funnelOpening.activeInHierarchy)
            {
                funnelOpeningKnob.GetComponent<SpriteRenderer>().sprite = funnelOpeningOff;
            }
            else
            {
                funnelOpeningKnob.GetComponent<SpriteRenderer>().sprite = funnelOpeningOn;
            }

            // The first particle that touches the funnel enables Next and destroys the funnel.
            // These lines then run again on every later Decantation step.
            if (state == LevelState.Decantation && sfCount > 0)
            {
                nextButton.interactable = true;
                Destroy(separatingFunnel);
                raiseDensityStrength = true;
            }
            else if (state == LevelState.Separation && (waterCount + oilCount) > 0)
            {
                nextButton.interactable = true;
            }

            if (raiseDensityStrength)
            {
                // Each step multiplies the strength by 1.003, capped at 0.7. Starting from 0.05 it
                // needs about 881 steps to reach the cap, since 1.003^881 ≈ 14.
                fluidSystem.fluidSystemDef.densityStrength = Mathf.Min(fluidSystem.fluidSystemDef.densityStrength + fluidSystem.fluidSystemDef.densityStrength * 0.003f, 0.7f);
            }

            if (state == LevelState.Decantation)
            {
                // Sound starts when the counter goes above zero and fades out over 0.5 s when it
                // drops to zero. Volume scales with count / 3, so 3 or more particles give full
                // volume.
                if (fluidAudioSource == null && fluid1Counter.count > 0)
                {
                    fluidAudioSource = MinigameSFXManager.shared().play(fluid1Clip);
                }
                else if (fluidAudioSource && fluid1Counter.count == 0)
                {
                    MinigameSFXManager.shared().stop(fluid1Clip, 0.5f);
                    fluidAudioSource = null;
                }
                else if (fluidAudioSource && fluid1Counter.count > 0)
                {
                    fluidAudioSource.volume = Mathf.Clamp01((float)fluid1Counter.count / 3f);
                }
            }
            else if (state == LevelState.Separation)
            {
                if (fluidAudioSource == null && fluid2Counter.count > 0)
                {
                    fluidAudioSource = MinigameSFXManager.shared().play(fluid2Clip);
                }
                else if (fluidAudioSource && fluid2Counter.count == 0)
                {
                    MinigameSFXManager.shared().stop(fluid2Clip, 0.3f);
                    fluidAudioSource = null;
                }
                else if (fluidAudioSource && fluid2Counter.count > 0)
                {
                    fluidAudioSource.volume = Mathf.Clamp01((float)fluid2Counter.count / 3f);
                }
            }
        }

        void updateFillProgress()
        {
            // Contacts whose body is null are skipped.
            List<FluidParticleBodyContact> contacts = fluidSystem.getTriggerContacts();
            sfCount = 0;
            waterCount = 0;
            oilCount = 0;

            for (int i = 0; i < contacts.Count; i++)
            {
                if (contacts[i].body)
                {
                    if (contacts[i].body.gameObject == separatingFunnel)
                    {
                        sfCount++;
                    }
                    else if (contacts[i].body.gameObject == conicalFlask)
                    {
                        if (contacts[i].fp.mass == 1f)
                        {
                            waterCount++;
                        }
                        else
                        {
                            oilCount++;
                        }
                    }
                }
            }

            if (state == LevelState.Separation)
            {
                // Example: 30 of 40 water particles in the flask give fillAmount 0.75 and "75%".
                // The text uses integer division, so 3100/40 shows "77%".
                fillMeter.fillAmount = ((float)waterCount / (float)totalWater);
                fillText.text = (waterCount * 100 / totalWater) + "%";

                if (oilCount > 0)
                {
                    // Nothing shown sets the color back, so one oil particle leaves the meter red
                    // for the rest of the level.
                    fillMeter.color = fillText.color = Color.red;
                }
            }
        }

        public void next()
        {
            if (state == LevelState.Decantation)
            {
                MinigameSFXManager.shared().playForButton();

                this.nextButton.interactable = false;
                fillMeter.transform.parent.gameObject.SetActive(true);
                instruction2.SetActive(true);
                // Moves the followed camera view down to the flask for the separation stage.
                Camera.main.GetComponent<SmoothFollow>().positionOffset = new Vector3(0f, -4.5f, -10f);

                beakerAnim.SetTrigger("out");
                state = LevelState.Separation;
            }
            else if (state == LevelState.Separation)
            {
                MinigameSFXManager.shared().playForButton();

                // Oil halves the water count with integer division. With 35 of 40 water particles,
                // the grade is 3500/40 = 87 with no oil and 17*100/40 = 42 with oil.
                float grade = (oilCount == 0 ? waterCount : waterCount / 2) * 100 / totalWater;

                ScoreManager.shared().addScore((ObscuredFloat)grade, (ObscuredFloat)1f);
                ScoreManager.shared().saveGrade("minigameGrade", true, new float[] { 97f, 50f, 0f });

                GameManager.shared().SetMiniGamePlayed(MiniGameType.SpeedPotion);

                AudioController.shared().Stop();
                LevelController.shared().LoadLevel(GameManager.shared().GamePlayerMiscGameData.scene, false);
            }
        }

        //IInputManagerDelegate
        public void touchStateChanged(TouchInput[] touches)
        {
            if (state == LevelState.Separation)
            {
                // Only the first touch is checked, and only when it begins.
                TouchInput touch = touches[0];
                if (touch.phase == TouchPhase.Began)
                {
                    Ray ray = Camera.main.ScreenPointToRay((Vector2)touch.end);
                    // A zero-length ray finds the interactive collider under the touch point.
                    RaycastHit2D hit = Physics2D.Raycast(ray.origin, Vector2.zero, 100f, interactiveLayer.value);
               
               		if (hit.collider == funnelOpeningKnob)
                    {
                        // Hiding the opening plays the open clip, and showing it again plays the
                        // close clip.
                        if (funnelOpening.activeSelf)
                        {
                            funnelOpening.SetActive(false);
                            MinigameSFXManager.shared().play(openFunnelClip);
                        }
                        else
                        {
                            funnelOpening.SetActive(true);
                            MinigameSFXManager.shared().play(closeFunnelClip);
                        }
                    }
                }
            }
        }
    }
}
