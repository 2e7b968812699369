using UnityEngine;

namespace Alriria.Core {
/// <summary>
/// An arc of the given radius in this object's XZ plane, written into its LineRenderer in local
/// space. It starts on the local right axis and turns arcAngle degrees about the up axis, the same
/// turn as Quaternion.AngleAxis(arcAngle, Vector3.up), so 360 is a full circle.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class ArcCurve : MonoBehaviour {
	//points on a full circle; an arc gets its share, at least two
	private const int circleSegments = 72;

	[SerializeField] private float m_ArcAngle = 360f;
	[SerializeField] private float m_Radius = 1f;
	[SerializeField] private float m_Width = 0.05f;
	[SerializeField] private Color m_Color = Color.white;

	public float arcAngle {
		get { return m_ArcAngle; }
		set {
			m_ArcAngle = value;
			updatePoints();
		}
	}

	public float radius {
		get { return m_Radius; }
		set {
			m_Radius = value;
			updatePoints();
		}
	}

	public float width {
		get { return m_Width; }
		set {
			m_Width = value;
			updateLine();
		}
	}

	public Color color {
		get { return m_Color; }
		set {
			m_Color = value;
			updateLine();
		}
	}

	void Awake() {
		GetComponent<LineRenderer>().useWorldSpace = false;
		updateLine();
		updatePoints();
	}

	/// <summary>
	/// The LineRenderer is looked up on each change, as the setters may run while this object is
	/// still inactive and has not had Awake.
	/// </summary>
	void updateLine() {
		LineRenderer lineRenderer = GetComponent<LineRenderer>();
		lineRenderer.startWidth = m_Width;
		lineRenderer.endWidth = m_Width;
		lineRenderer.startColor = m_Color;
		lineRenderer.endColor = m_Color;
	}

	/// <summary>
	/// For example a radius of 0.8 and an angle of 90 gives 19 points from (0.8, 0, 0) to
	/// (0, 0, -0.8).
	/// </summary>
	void updatePoints() {
		int segments = Mathf.Max(1, Mathf.CeilToInt(Mathf.Abs(m_ArcAngle) / 360f * circleSegments));
		Vector3[] points = new Vector3[segments + 1];
		for (int i = 0; i <= segments; i++) {
			float angle = m_ArcAngle * i / segments;
			points[i] = Quaternion.AngleAxis(angle, Vector3.up) * (Vector3.right * m_Radius);
		}
		LineRenderer lineRenderer = GetComponent<LineRenderer>();
		lineRenderer.positionCount = points.Length;
		lineRenderer.SetPositions(points);
	}
}
}
