/*
 * Grows the object's uniform scale from startValue to endValue after startDelay seconds, using an
 * ease that overshoots before settling. Start sets the first scale, and Update moves the timer
 * forward until duration plus startDelay has passed.
 */
using UnityEngine;

namespace Alriria.ChemQuest.Minigame {
	public class BerryPopIn : MonoBehaviour {
		
		
		public float startValue;
		
		public float startDelay;
		
		public float endValue = 1;
		
		public float overshoot = 3;
		
		float timer;
		
		public float duration = 1;
		
		void Start(){
			timer = 0;
			transform.localScale = new Vector3(startValue, startValue, startValue);
		}
		
		void Update ()
		{
			timer += Time.deltaTime;
			if(timer < duration + startDelay){
				// Clamped at zero, so the scale holds at startValue during the delay.
				float actualTimer = Mathf.Max(0.0f, timer - startDelay);
				float value = easeOut(actualTimer, startValue, endValue - startValue, duration, overshoot, 0);
				transform.localScale = new Vector3(value, value, value);
			}
		}
		
		public static float easeOut(float time, float startValue, float changeValue, float duration, float overshoot, float unusedPeriod) {
			// t runs from -1 to 0. At -1 the result is startValue, and at 0 it is startValue plus
			// changeValue.
			float t = (time / duration) - 1;
			return changeValue * ( t * t * ( (overshoot + 1) * t + overshoot ) + 1) + startValue;
		}
		
	}
}
