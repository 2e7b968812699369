/*
 * Drags a touched object after the finger, within a circle of radius maxDistance around the spot
 * it had when enabled, and can send it back there on release. The touch callbacks only set
 * targetPosition, and FixedUpdate eases the transform toward it with SmoothDamp.
 */
using UnityEngine;
using Alriria.Core;

namespace Alriria.ChemQuest.Minigame {
	public class DraggableObject : TouchableObject {
		
		public bool returnToInitialPosition;
		public float smoothTime = .3f;
		public float maxDistance = 1.5f;
		
		public Vector3 initialPosition;
		private Vector3 deltaPosition;
		
		private Vector3 targetPosition;
		private Vector3 velocity;
		
		public TouchInput touch;
		void Awake () {
			
		}
		
		void OnEnable() {
			targetPosition = initialPosition = transform.position;
		}
		
		void FixedUpdate() {
			transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, smoothTime);
		}
		
		public override void startTouched(Vector3 touchedAt)
		{
			// Keeps the grab offset, so the object keeps its place under the finger and its centre
			// does not jump to the finger.
			deltaPosition = touchedAt - transform.position;
		}
		
		public override void endTouched()
		{
			if(returnToInitialPosition)
				targetPosition = initialPosition;
		}
		
		public override void touchStateChanged(TouchInput[] touches)
		{
			if(!enabled)
				return;
			
			touch = touches[0];
			Ray ray = Camera.main.ScreenPointToRay(touch.end);
			 
			switch(touch.phase) {
				case TouchPhase.Moved:
					Vector3 touchedPosition = ray.origin;
					// Flattened to the z = 0 plane before the grab offset is removed.
					touchedPosition.z = 0;
					targetPosition = touchedPosition - deltaPosition;
					// Compares squared lengths, so an offset longer than maxDistance (1.5 by
					// default) is cut to that length in the same direction.
					if((targetPosition - initialPosition).sqrMagnitude > maxDistance * maxDistance) {
						targetPosition = (targetPosition - initialPosition).normalized * maxDistance + initialPosition;
					}
					break;
			}
		}
	}
}
