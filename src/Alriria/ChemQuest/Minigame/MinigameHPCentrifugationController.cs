/*
 * Each physics step, adds the rotator's average rotation velocity to the centrifuge's Rigidbody2D
 * angular velocity, and shows the magnitude on the speed meter. While speed is above 30%, the
 * progress meter fills. When it is full, the score is fixed from the current speed, input stops,
 * and the scene ends once the machine slows below 1%. Progress also recolours fluid particles from
 * both ends of the list, and a speed-band sound is picked while none is held.
 */
using UnityEngine;
using UnityEngine.UI;
using Alriria.Core;
using Alriria.Core.Fluid;
using Alriria.Core.Data;

namespace Alriria.ChemQuest.Minigame
{
	public class MinigameHPCentrifugationController : MonoBehaviour
	{
		public FluidSystem fluidSystem;
		public Slider speedMeter, progressMeter;
		public RotatableObject rotator;
		public Transform centrifugalMachine;
		public float minimumDuration;
		public Text timeText;
		public MinigameSFXProfile rotationSpeed1Clip, rotationSpeed2Clip, rotationSpeed3Clip;

		AudioSource currentAS;
		float startTime;
		bool isFinished;
		float score;

		void Start() {
			startTime = -1;
		}

		//meter should be in a "Value" mode, not "Pointer"
		void FixedUpdate() {
			float applyingVelocity = 0;

			if (!isFinished) { applyingVelocity = rotator.getAverageRotationVelocity (); }
			var rigidBody = centrifugalMachine.GetComponent<Rigidbody2D> ();
			// The spin may exceed the meter's maximum by 25% in either direction, so the meter can
			// sit full while the body still spins.
			float newVal = Mathf.Clamp (rigidBody.angularVelocity + applyingVelocity, -speedMeter.maxValue * 1.25f, speedMeter.maxValue * 1.25f);
			rigidBody.angularVelocity = newVal;
			speedMeter.value = Mathf.Abs (newVal);

			//progressMeter should be 100 by default
			if (speedMeter.normalizedValue > 0.3f) {
				// At half speed with minimumDuration 10, progress gains 0.5 * 100 / 10 = 5 per
				// second, so 20 seconds fill a range of 100.
				progressMeter.value += Time.fixedDeltaTime * speedMeter.normalizedValue * 100f / minimumDuration;
			}

			if (progressMeter.normalizedValue == 1 && !isFinished) {
				isFinished = true;
				// The speed at the moment progress fills sets the score in steps of 10: normalized
				// 0.83 gives ceil(8.3) = 9, which is 90.
				score = Mathf.Min (Mathf.Ceil (10 * speedMeter.normalizedValue), 10) * 10f;
				ScoreManager.shared().addScore(score, 0.2f);
			}

			var particles = fluidSystem.getParticleProxies ();
			//how many particles are solved?
			int solvedCount = (int)(progressMeter.normalizedValue * 0.66f * particles.Count);

			// With 100 particles and progress 0.5, solvedCount is 33. The last 33 turn orange, the
			// first 33 dark red, and the middle ones keep their colour.
			for (int i = particles.Count - 1; i >= particles.Count - solvedCount; i--) {
				particles[i].fp.color = new Color(1f, 0.4f, 0f);
			}
			for (int i = 0; i < solvedCount; i++) {
				particles[i].fp.color = new Color(0.3f, 0f, 0f);
			}

			// The timer starts on the first step with non-zero input and stops updating once
			// finished.
			if (startTime < 0 && !Mathf.Approximately (applyingVelocity, 0)) { startTime = Time.time; }
			if (startTime >= 0 && !isFinished) { timeText.text = string.Format ("{0:#.##}", (Time.time - startTime)); }

			if (isFinished && speedMeter.normalizedValue < 0.01f) { FindObjectOfType<ScreenFader> ().endScene (); }

			// The sound clip is chosen by speed band only while no source is held.
			if (currentAS == null) {
				if (speedMeter.normalizedValue > 0.6f) { currentAS = SingletonMonoBehaviour<MinigameSFXManager>.shared().play(rotationSpeed3Clip); }
				else if (speedMeter.normalizedValue > 0.35f) { currentAS = SingletonMonoBehaviour<MinigameSFXManager>.shared().play(rotationSpeed2Clip); }
				else if (speedMeter.normalizedValue > 0.1f) { currentAS = SingletonMonoBehaviour<MinigameSFXManager>.shared().play(rotationSpeed1Clip); }
			}
		}
	}
}
