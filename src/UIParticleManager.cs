using UnityEngine;

/// <summary>
/// UIParticleManager attaches the particle to UI. To be added to (in this case) a UIPopup.
/// The particle that is the UI's child must have this script attached to it as well.
/// </summary>
public class UIParticleManager : MonoBehaviour {

	public RectTransform targetRectTrans;
	public Transform targetTrans;

	void Start () {
		// This will bring the particle slightly in front of the UI:
		GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 100;

		transform.position = targetTrans.position;
		// Parenting after copying the world position and then zeroing the local position pins the
		// particle to the target's pivot, so it moves with it.
		transform.SetParent (targetTrans);
		transform.localPosition = Vector3.zero;
	}

}
