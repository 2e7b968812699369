/*
 * Drags an object under the finger, then drops it into an allowed SnapTarget or sends it back to
 * the slot it came from. startTouched records the grab offset and the slot being left.
 * touchStateChanged moves targetPosition on each Moved phase, and the trigger callbacks track
 * which listed SnapTarget the object overlaps. endTouched chooses where the object ends up and
 * hands slot ownership over through swapObject. FixedUpdate eases the transform toward
 * targetPosition and plays the slot's snap sound once the object has settled.
 */
using UnityEngine;
using System.Collections.Generic;

using Alriria.Core;

namespace Alriria.ChemQuest.Minigame
{
    public class DraggableSnapObject : TouchableObject
    {
        public float smoothTime = 0.3f;

        public bool returnToInitialPosition = false;
        public Vector3 initialPosition;
        public SnapTarget initialTarget;

        public List<SnapTarget> snapTargets;
        public SnapTarget snapTarget;

        private Vector3 deltaPosition;
        private Vector3 targetPosition;
        private Vector3 velocity;

        [System.NonSerialized]
        public SnapTarget prevSnapTarget = null;

        public MinigameSFXProfile touchClip;

        private void Awake ()
        {
        }

        private void OnEnable () {
            // Both the rest target and the initial position start at the current position, so
            // enabling the object does not make it move.
            this.targetPosition = this.initialPosition = this.transform.position;
        }

        void FixedUpdate () {
            this.transform.position = Vector3.SmoothDamp(this.transform.position, this.targetPosition
                                                        , ref this.velocity, this.smoothTime);

            // The snap sound plays only when the object is within 0.1 units of its target, no drag
            // is in progress (endTouched cleared prevSnapTarget), and a slot is held. Setting
            // prevSnapTarget afterwards stops it from replaying on every later frame.
            var error = (this.transform.position - this.targetPosition).magnitude;
            if (error < 0.1f
                && this.prevSnapTarget == null
                && this.snapTarget)
            {
                SingletonMonoBehaviour<MinigameSFXManager>.shared().play(this.snapTarget.snappedClip);
                this.prevSnapTarget = this.snapTarget;
            }
        }

        public override void startTouched (Vector3 touchedAt) {
            // Keeps the grab offset so the object does not jump to centre on the finger. Touched
            // at (2,1,0) with the object at (1.5,1,0) gives an offset of (0.5,0,0); dragging the
            // finger to (4,1) then targets (3.5,1).
            this.deltaPosition = touchedAt - this.transform.position;
            // Remembers the slot being left, falling back to initialTarget when the object is not
            // over any slot.
            this.prevSnapTarget = this.snapTarget ? this.snapTarget : this.initialTarget;
            SingletonMonoBehaviour<MinigameSFXManager>.shared().play(this.touchClip);
        }

        public override void endTouched () {
            if (this.snapTarget) {
                // Frees the starting slot before claiming the new one. If the new slot already
                // holds an object, swapObject sends that object back to its own initial target.
                this.prevSnapTarget.currentObject = null;
                this.targetPosition = this.snapTarget.transform.position;
                this.snapTarget.swapObject(this);
            } else if (this.prevSnapTarget) {
                this.targetPosition = this.prevSnapTarget.transform.position;
            }
            this.prevSnapTarget = null;
        }

        public override void touchStateChanged (TouchInput[] touches) {
            if (this.enabled) {
                var firstTouch = touches[0];
                var ray = Camera.main.ScreenPointToRay(firstTouch.end);

                switch (firstTouch.phase) {
                    case TouchPhase.Moved:
                        // ray.origin is the touch in world space. z is forced to 0 to keep the
                        // object on the 2D plane.
                        var newPosition = (Vector3) ray.origin;
                        newPosition.z = 0;
                        this.targetPosition = newPosition - this.deltaPosition;
                        break;
                    default:
                        break;
                }
            } else {
            }
        }

        void OnTriggerEnter2D (Collider2D c) {
            // Only colliders whose SnapTarget appears in snapTargets become candidates, and a
            // later overlap replaces an earlier one.
            if (this.snapTargets.Contains(c.GetComponent<SnapTarget>())) {
                this.snapTarget = c.GetComponent<SnapTarget>();
            }
        }

        void OnTriggerExit2D (Collider2D c) {
            // Only the current candidate is cleared, so leaving an old slot while already over a
            // new one keeps the new one.
            if (this.snapTarget == c.GetComponent<SnapTarget>()) {
                this.snapTarget = null;
            }
        }

        /// <summary>
        /// Called by SnapTarget when this object is displaced. It sends the object to its initial
        /// slot and clears both slot fields, so no snap sound follows.
        /// </summary>
        public void resetTarget () {
            this.targetPosition = this.initialTarget.transform.position;
            this.snapTarget = null;
            this.prevSnapTarget = null;
        }

        /// <summary>
        /// Called when SnapTarget exchanges occupants. It moves the object to the given slot
        /// without marking any slot as snapped.
        /// </summary>
        public void setTarget (SnapTarget target) {
            this.targetPosition = target.transform.position;

            this.snapTarget = null;
            this.prevSnapTarget = null;
        }
    }
}
