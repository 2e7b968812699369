/*
 * Rotates an object about z as the finger drags around its pivot. startTouched records the touch
 * point and current angle. Each Moved phase turns the angle between the start and current touch
 * vectors into targetRotation. FixedUpdate eases toward that target, keeps it within the allowed
 * range, and records recent angular velocities for averaging.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Alriria.Core;
using Alriria.Core.Utility;

namespace Alriria.ChemQuest.Minigame
{
    public class RotatableObject : TouchableObject
    {
        public float smoothTime = 0.3f;

        /// <summary>
        /// The number of FixedUpdate velocity samples kept for averaging.
        /// </summary>
        private int maxVelocityRecord = 10;

        /// <summary>
        /// If min &lt; max, the angle is clamped to [min, max]. If min &gt; max, the allowed range
        /// wraps through 0, so 300 and 60 allow 300–360 and 0–60. If they are equal, there is no
        /// limit.
        /// </summary>
        public float minRotation;
        public float maxRotation;

        public bool returnToInitialRotation = false;

        private Vector3 firstTouchPosition;
        private float firstTouchRotation;
        
        private float initialRotation;
        private float targetRotation;
        private float rotationVelocity;

        private Queue<float> velocityRecord;

        public MinigameSFXProfile startDragClip;

        private void Awake ()
        {
            this.velocityRecord = new Queue<float>();
        }

        private void OnEnable () {
            // eulerAngles.z lies in [0, 360), matching the range the limits are written in.
            this.targetRotation = this.transform.eulerAngles.z;
            this.initialRotation = this.transform.eulerAngles.z;
        }

        void FixedUpdate () {
            var newEulerAngle = Mathf.SmoothDampAngle(this.transform.eulerAngles.z, this.targetRotation
                                                        , ref this.rotationVelocity, this.smoothTime);
            if (this.minRotation < this.maxRotation) {
                newEulerAngle = Mathf.Clamp(newEulerAngle, this.minRotation, this.maxRotation);
            } else if (this.minRotation > this.maxRotation
                        && (newEulerAngle > this.maxRotation && newEulerAngle < this.minRotation)) {

                    var toMaxDistance = Mathf.Abs(Mathf.DeltaAngle(newEulerAngle, this.maxRotation));
                    var toMinDistance = Mathf.Abs(Mathf.DeltaAngle(newEulerAngle, this.minRotation));
                    if (toMaxDistance < toMinDistance) {
                        newEulerAngle = this.maxRotation;
                    } else {
                        newEulerAngle = this.minRotation;
                    }
            }

            // Keeps only the most recent maxVelocityRecord samples, one per FixedUpdate.
            this.velocityRecord.Enqueue(this.rotationVelocity);
            if (this.velocityRecord.Count > this.maxVelocityRecord) {
                this.velocityRecord.Dequeue();
            }

            this.transform.eulerAngles = new Vector3(0, 0, newEulerAngle);
        }

        public float getRotationVelocity () {
            return this.rotationVelocity;
        }

        public float getAverageRotationVelocity () {
            // The mean of the recorded SmoothDampAngle velocities, in degrees per second.
            return this.velocityRecord.Average();
        }

        public override void startTouched (Vector3 touchedAt) {
            this.firstTouchPosition = touchedAt;
            this.firstTouchRotation = this.transform.eulerAngles.z;
            SingletonMonoBehaviour<MinigameSFXManager>.shared().play(this.startDragClip);
        }

        public override void endTouched () {
            if (this.returnToInitialRotation) {
                // Springs back toward the angle the object had when enabled.
                this.targetRotation = this.initialRotation;
            } else {
                // keep the current rotation
            }
        }

        public override void touchStateChanged (TouchInput[] touches) {
            if (this.enabled) {
                var firstTouch = touches[0];
                var ray = Camera.main.ScreenPointToRay(firstTouch.end);
                switch (firstTouch.phase) {
                    case TouchPhase.Moved:
                        var initialVector =
                            (Vector2) (this.firstTouchPosition - this.transform.position);
                        var currentVector =
                            (Vector2) (ray.origin - this.transform.position);
                        // atan2 of the cross and dot products gives the signed angle between the
                        // two vectors, within ±180°.
                        var angle =
                            Mathf.Atan2(GameUtility.cross(initialVector, currentVector),
                                        Vector2.Dot(initialVector, currentVector)) * Mathf.Rad2Deg;
                        // The angle is added to the rotation at touch start, not the previous
                        // frame's, so no error builds up. A negative result is wrapped: 30 + (−50)
                        // = −20 becomes 340.
                        this.targetRotation = this.firstTouchRotation + angle;
                        if (this.targetRotation < 0) {
                            this.targetRotation += 360;
                        }
                        break;
                    default:
                        break;
                }
            } else {
            }
        }
    }
}
