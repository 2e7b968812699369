/*
 * Draws the attached BoxCollider as a solid cube gizmo.
 */
using UnityEngine;

namespace Alriria.Core.Utility {
	[RequireComponent (typeof (BoxCollider))]
	public class BoxGizmos : MonoBehaviour {
		public Color gizmoColour = Color.blue;

		void OnDrawGizmos() {
			Gizmos.color = gizmoColour;
			// Drawing in object space lets the collider's local center and size match its world
			// placement.
			Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
			Gizmos.DrawCube (GetComponent<BoxCollider>().center, GetComponent<BoxCollider>().size);
		}
	}
}
