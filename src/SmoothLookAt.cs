/*
 * Turns this object toward target in each FixedUpdate while active, easing with Slerp and keeping
 * only the yaw; when isFollow is false it stops after one step.
 */
using UnityEngine;

public class SmoothLookAt : MonoBehaviour {
	
	public float speed = 10.0f;
	public bool isActive;
	public GameObject target;
	public bool isFollow;
	
	protected Transform cTransform;

	public void StartLookAt(GameObject target, bool isFollow = true, float speed = 10.0f)
	{
		cTransform = transform;
		this.target = target;
		this.isFollow = isFollow;
		this.speed = speed;
		
		this.isActive = true;
	}
	
	public void StopLookAt()
	{
		isActive = false;
	}
	
	void FixedUpdate()
	{
		if (!isActive) { return; }
		if (target == null) { return; }

		Vector3 relativePos = (target.transform.position - transform.position);
		// Skips the turn when both positions coincide, since LookRotation needs a non-zero
		// direction.
		if (!relativePos.Equals(Vector3.zero))
		{
			Quaternion rotation = Quaternion.LookRotation(relativePos);
	        // Example: speed 10 with a 0.02 s step moves 20% of the remaining angle.
	        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, speed * Time.deltaTime);
			transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		}

	    if (!isFollow) { isActive = false; }
	}
}
