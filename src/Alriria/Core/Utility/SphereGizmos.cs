/*
 * Draws the attached SphereCollider as a solid sphere gizmo in the editor.
 */
using UnityEngine;

namespace Alriria.Core.Utility {
	[RequireComponent (typeof (SphereCollider))]
	public class SphereGizmos : MonoBehaviour {

	public Color gizmoColour = Color.blue;
	
	void OnDrawGizmos() {
		Gizmos.color = gizmoColour;
		// Drawing in object space places the collider's local center and radius with the object.
		Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
		Gizmos.DrawSphere (GetComponent<SphereCollider>().center, GetComponent<SphereCollider>().radius);
	}
	}
}
