/*
 * Scores the final decantation. Each physics step counts trigger contacts in finalTube: particles
 * without the TensileParticle flag count as essence, and those with it count as waste. Essence is
 * measured against 75% of all non-tensile particles, and progress turns red once any waste reaches
 * the tube. nextLevel scores, saves the grade, marks the HP potion minigame as played, stops the
 * AudioController and loads the saved scene. The AudioController object is destroyed when its
 * fade-out completes, and again when this component is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using Alriria.Core;
using Alriria.Core.Fluid;
using Alriria.Core.Data;

namespace Alriria.ChemQuest.Minigame
{
	public class MinigameHPSecondDecantationController : MonoBehaviour
	{
		public FluidSystem fluidSystem;
		public Button nextButton;
		public Image progressBar;
		public Text progressText;
		public GameObject finalTube;

		int essenceCount, wasteCount;
		int requiredEssence = 0;

		//Fluid sound effects
		public FluidCounter fluidCounter1;
		public FluidCounter fluidCounter2;
		public MinigameSFXProfile fluidClip;
		AudioSource fluidAudioSource;

		void Start() {
			if(SingletonMonoBehaviour<AudioController>.shared() != null)
			{
				// The subscription lets the AudioController's object be destroyed once its
				// fade-out finishes.
				SingletonMonoBehaviour<AudioController>.shared().OnFadeOutComplete += new AudioController.FadingCompleteDelegate(OnFadeOutComplete);
			}
		}

		void OnFadeOutComplete(AudioController sender)
		{
			Destroy(sender.gameObject);
		}

		void OnDestroy()
		{
			// Unsubscribes before destroying the controller, so the handler is not left on it.
			SingletonMonoBehaviour<AudioController>.shared().OnFadeOutComplete -= OnFadeOutComplete;
			
			if(SingletonMonoBehaviour<AudioController>.shared() != null && SingletonMonoBehaviour<AudioController>.shared().gameObject != null)
			{
				Destroy(SingletonMonoBehaviour<AudioController>.shared().gameObject);
			}
		}
		
		void FixedUpdate() {
			updateFillProgress ();

			//Fluid sound effects
			int combinedCount = fluidCounter1.count + fluidCounter2.count;
			if (fluidAudioSource == null && combinedCount > 0) {
				fluidAudioSource = SingletonMonoBehaviour<MinigameSFXManager>.shared().play(fluidClip);
			}
			else if (fluidAudioSource && combinedCount == 0) {
				SingletonMonoBehaviour<MinigameSFXManager>.shared().stop(fluidClip, 0.5f);
				fluidAudioSource = null;
			}
			else if (fluidAudioSource && combinedCount > 0) {
				// Volume follows both counters: a combined count of 1 gives 0.5, and 2 or more
				// gives full volume.
				fluidAudioSource.volume = Mathf.Clamp01(combinedCount / 2f);
			}
		}

		void updateFillProgress() {
			var triggerContacts = fluidSystem.getTriggerContacts ();
			essenceCount = 0;
			wasteCount = 0;

			for (int i = 0; i < triggerContacts.Count; i++) {
				//check finalTube and solute
				if (triggerContacts [i].body.gameObject == finalTube) {
					if ((triggerContacts [i].fp.flags & FluidParticleType.TensileParticle) == 0) { essenceCount++; }
					else { wasteCount++; }
				}
			}

			// A value of 0 means not yet computed, so the total is counted on the first step. For
			// example, 200 non-tensile particles give a requirement of 150.
			if (requiredEssence == 0) {
				var particles = fluidSystem.getParticles ();
				for (int i = 0; i < particles.Count; i++) {
					if ((particles [i].flags & FluidParticleType.TensileParticle) == 0) {
						requiredEssence++;
					}
				}
				requiredEssence = (int)(requiredEssence * 0.75f);
			}

			// Essence can exceed the requirement; the text is capped at 100%.
			progressBar.fillAmount = (float)essenceCount / requiredEssence;
			progressText.text = Mathf.Min(essenceCount * 100 / requiredEssence, 100) + "%";
			// Nothing here resets the colour, so one waste contact keeps the display red.
			if (wasteCount > 0) { progressBar.color = progressText.color = Color.red; }

			if (essenceCount > 0 || wasteCount > 0) {
				nextButton.interactable = true;
			}
			else {
				nextButton.interactable = false;
			}
		}

		public void nextLevel() {
			if (essenceCount > 0 || wasteCount > 0) {
				SingletonMonoBehaviour<MinigameSFXManager>.shared().playForButton();

				// With 120 essence of a required 150, perc is 80; any waste halves it to 40.
				float perc = Mathf.Min(essenceCount * 100 / requiredEssence, 100);
				if (wasteCount > 0) { perc /= 2; }
				ScoreManager.shared().addScore(perc, 0.2f);
				ScoreManager.shared().saveGrade("minigameGrade", true, new float[] { 100, 50, 0 });

				Singleton<GameManager>.shared().SetMiniGamePlayed(MiniGameType.HPPotion);
				SingletonMonoBehaviour<AudioController>.shared().Stop();
				SingletonMonoBehaviour<LevelController>.shared().LoadLevel(Singleton<GameManager>.shared().GamePlayerMiscGameData.scene, false);
			}
		}
	}
}
