using UnityEngine;
using System.Collections.Generic;

namespace Alriria.Core {
/// <summary>
/// A smooth line through the current positions of its control points, written into this object's
/// LineRenderer in world space every frame, so it follows points that move. Each span between two
/// points is a cubic Bezier whose handles come from the neighbouring points (Catmull-Rom
/// tangents), so the line passes through every control point.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class BezierCurve : MonoBehaviour {
	//line points per span between two control points
	private const int spanSegments = 10;

	private List<GameObject> controlPoints = new List<GameObject>();
	private LineRenderer lineRenderer;

	public Material material {
		get { return lineRenderer.material; }
		set { lineRenderer.material = value; }
	}

	public Color color {
		get { return lineRenderer.startColor; }
		set {
			lineRenderer.startColor = value;
			lineRenderer.endColor = value;
		}
	}

	public float width {
		get { return lineRenderer.startWidth; }
		set {
			lineRenderer.startWidth = value;
			lineRenderer.endWidth = value;
		}
	}

	void Awake() {
		lineRenderer = GetComponent<LineRenderer>();
		lineRenderer.useWorldSpace = true;
		lineRenderer.positionCount = 0;
	}

	public void addControlPoint(GameObject point) {
		controlPoints.Add(point);
	}

	public void addControlPoint(int index, GameObject point) {
		controlPoints.Insert(index, point);
	}

	public void deleteControlPoint(GameObject point) {
		controlPoints.Remove(point);
	}

	void LateUpdate() {
		int count = controlPoints.Count;
		if (count < 2) {
			lineRenderer.positionCount = count;
			if (count == 1) {
				lineRenderer.SetPosition(0, controlPoints[0].transform.position);
			}
			return;
		}

		Vector3[] points = new Vector3[(count - 1) * spanSegments + 1];
		for (int i = 0; i < count - 1; i++) {
			// The ends reuse their own point as the missing neighbour.
			Vector3 p0 = controlPoints[Mathf.Max(i - 1, 0)].transform.position;
			Vector3 p1 = controlPoints[i].transform.position;
			Vector3 p2 = controlPoints[i + 1].transform.position;
			Vector3 p3 = controlPoints[Mathf.Min(i + 2, count - 1)].transform.position;

			Vector3 b1 = p1 + (p2 - p0) / 6f;
			Vector3 b2 = p2 - (p3 - p1) / 6f;

			for (int k = 0; k < spanSegments; k++) {
				points[i * spanSegments + k] = bezier(p1, b1, b2, p2, (float)k / spanSegments);
			}
		}
		points[points.Length - 1] = controlPoints[count - 1].transform.position;

		lineRenderer.positionCount = points.Length;
		lineRenderer.SetPositions(points);
	}

	static Vector3 bezier(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float t) {
		float u = 1f - t;
		return u * u * u * a + 3f * u * u * t * b + 3f * u * t * t * c + t * t * t * d;
	}
}
}
