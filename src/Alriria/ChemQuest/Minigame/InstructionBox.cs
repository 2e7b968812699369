/*
 * Fades a CanvasGroup in, holds it for fadeDelay seconds, then fades it out and destroys its
 * GameObject. A touch skips straight to the fade-out. The two flags act as stages: fading in, then
 * waiting in the delay coroutine, then fading out.
 */
using UnityEngine;
using System.Collections;

using Alriria.Core;
using Alriria.Core.Data;
using Alriria.Core.Utility;

namespace Alriria.ChemQuest.Minigame
{
    public class InstructionBox : MonoBehaviour
    {
        public float fadeDelay = 3.0f;
        public float fadeDuration = 1.0f;

        private bool isFadingIn = false;
        private bool isFadingOut = false;

        private CanvasGroup canvasGroup;
        private float alpha = 0.0f;

        void Start() {
            // Alpha starts at 0, so the box first fades in over fadeDuration seconds.
            this.isFadingIn = true;

            this.canvasGroup = this.GetComponent<CanvasGroup>();
            this.alpha = 0.0f;
        }

        IEnumerator delay() {
            // Clearing isFadingIn first stops Update from starting this coroutine again on the
            // next frame.
            this.isFadingIn = false;
            yield return new WaitForSeconds(this.fadeDelay);
            this.isFadingOut = true;
        }

        public void touched () {
            // Stopping by name only works because the coroutine was started by the same string
            // name.
            this.StopCoroutine("delay");
            this.isFadingIn = false;
            this.isFadingOut = true;
        }

        void Update() {
            if (this.isFadingIn) {
                // The rate is 1/fadeDuration per second, so a full fade takes fadeDuration
                // seconds; with 1.0 it reaches full alpha in one second.
                this.alpha = GameUtility.changeTowards(this.alpha, 1.0f, 1.0f / this.fadeDuration, Time.deltaTime);
                if (this.alpha == 1.0f) {
                    this.StartCoroutine("delay");
                }
            } 
            if (this.isFadingOut) {
                this.alpha = GameUtility.changeTowards(this.alpha, 0.0f, 1.0f / this.fadeDuration, Time.deltaTime);
                if (this.alpha == 0.0f) {
                    this.isFadingOut = false;
                    Object.Destroy(this.gameObject);
                }
            }

            this.canvasGroup.alpha = this.alpha;
        }
    }
}
