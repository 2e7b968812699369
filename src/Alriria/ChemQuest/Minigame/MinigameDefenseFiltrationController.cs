/*
 * Runs a filtration minigame by watching particles from the fluid system. Each physics step counts
 * the particles touching the conical flask to drive a progress bar and a percentage. It uses a
 * FluidCounter's tally for a looping pour sound, and plays a drip sound whenever the flask count
 * reaches a new high. Particles that hit a listened trigger fixture have their velocity zeroed.
 * nextLevel scores the fraction collected, saves a grade, marks the minigame played and loads the
 * scene stored in game data, and the shared AudioController's object is destroyed when it finishes
 * fading out or when this controller is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;
using Alriria.Core.Data;
using Alriria.Core.Fluid;
using UnityEngine.UI;

namespace Alriria.ChemQuest.Minigame {
public class MinigameDefenseFiltrationController : MonoBehaviour, IFluidFixtureTriggerListener {
	public FluidSystem fluidSystem;
	public GameObject conicalFlask;
	public Image progressBar;
	public Text progressText;
	public Button nextButton;

	private int pCount;
	
	public FluidCounter fluidCounter;
	public MinigameSFXProfile fluidClip;
	private AudioSource fluidAudioSource;
	
	public List<MinigameSFXProfile> fluidDripClips;
	/// <summary>
	/// Holds the highest flask count so far; it never decreases, so the drip sound plays only on
	/// new highs.
	/// </summary>
	private int prevCount;

	// Use this for initialization
	void Start () {
		SingletonMonoBehaviour<AudioController>.shared().OnFadeOutComplete += OnFadeOutComplete;
	}

	void OnFadeOutComplete(AudioController sender) {
        Destroy(sender.gameObject);
    }

	void OnDestroy() {
		SingletonMonoBehaviour<AudioController>.shared().OnFadeOutComplete -= OnFadeOutComplete;
		
		if(SingletonMonoBehaviour<AudioController>.shared() != null && SingletonMonoBehaviour<AudioController>.shared().gameObject != null)
		{
			Destroy(SingletonMonoBehaviour<AudioController>.shared().gameObject);
		}
	}
	
	void FixedUpdate () {
		updateFillProgress();
		
		if (fluidAudioSource == null && fluidCounter.count > 0) {
			fluidAudioSource = SingletonMonoBehaviour<MinigameSFXManager>.shared().play(this.fluidClip);
		} else if (fluidAudioSource && fluidCounter.count == 0) {
			SingletonMonoBehaviour<MinigameSFXManager>.shared().stop(this.fluidClip, 0.5f);
			fluidAudioSource	= null;
		} else if (fluidAudioSource && fluidCounter.count > 0) {
			// Volume grows with the particles counted and is full from 3 onward.
			fluidAudioSource.volume = Mathf.Clamp01(fluidCounter.count/3f);
		}

		if (this.pCount > prevCount) {
			prevCount	= this.pCount;
			SingletonMonoBehaviour<MinigameSFXManager>.shared().playRandomly(this.fluidDripClips);
		}
	}

	private void updateFillProgress() {
		List<FluidParticleBodyContact> contacts = fluidSystem.getTriggerContacts();

		pCount = 0;
		for (int i = 0; i < contacts.Count; i++) {
			if (contacts[i].body && contacts[i].body.gameObject == conicalFlask) {
				pCount++;
			}
		}
		progressBar.fillAmount = (float) pCount/(float) fluidSystem.getParticleCount();
		// Integer division truncates: 37 of 120 particles gives 3700 / 120 = 30, shown as 30%.
		progressText.text = Mathf.Min(pCount * 100/fluidSystem.getParticleCount(), 100).ToString() + "%";
		
		if (progressBar.fillAmount > 0) {
			// Enabled once any particle reaches the flask; nothing here disables it again.
			nextButton.interactable = true;
		}
	}

	public void fluidOnTrigger (FluidParticleBodyContact contact) {
		// Stops each particle as it touches the trigger fixture.
		contact.fp.velocity = Vector2.zero;
	}

	public void nextLevel () {
		if(pCount > 0)
		{
			SingletonMonoBehaviour<MinigameSFXManager>.shared().playForButton();
			// Rounds the collected fraction up to the next tenth, so 37 of 120 gives ceil(3.08) *
			// 10 = 40.
			float score = Mathf.Ceil(((float) pCount * 10) / fluidSystem.getParticleCount()) * 10;
			
			Singleton<ScoreManager>.shared().addScore(score, 0.2f);
			Singleton<ScoreManager>.shared().saveGrade("minigameGrade", true, new float[] {100f, 50f, 0f});

			Singleton<GameManager>.shared().SetMiniGamePlayed(MiniGameType.DefensePotion);

			SingletonMonoBehaviour<AudioController>.shared().Stop();

			SingletonMonoBehaviour<LevelController>.shared().LoadLevel(Singleton<GameManager>.shared().GamePlayerMiscGameData.scene, false);
		}
	}
}
}
