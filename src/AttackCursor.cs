using UnityEngine;

public class AttackCursor : MonoBehaviour {
	private GameObject targetObject;

	void Awake() {
		targetObject = null;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void setTarget(GameObject newTarget) {
		targetObject = newTarget;
		
		// Places the cursor 2 units above the target once. It does not follow the target if the
		// target moves later.
		Vector3 pos = newTarget.transform.position;
		pos.y += 2;
		gameObject.transform.position = pos;		
	}

	public GameObject getTarget() {
		return targetObject;
	}
}
