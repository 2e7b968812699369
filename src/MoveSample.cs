using UnityEngine;

/// <summary>
/// Moves the object 2 units along x and back forever, after a 0.1 second delay.
/// </summary>
public class MoveSample : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		//a lot of times people expect iTween to work right away inside Start:
        iTween.MoveBy(gameObject, iTween.Hash("x", 2, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay", .1));
		
	}
}
