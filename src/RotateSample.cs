using UnityEngine;
using System.Collections;

/// <summary>
/// Rocks the object back and forth around x with a pingPong loop, starting after 0.4 seconds.
/// </summary>
public class RotateSample : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		//you can use hashes like iTween.Hash("x", -90, "easeType", "easeInOutBack", "loopType", "pingPong", "delay", 1.75) which is the same as:
		//new Hashtable(){{"x", -90},{"easeType", "easeInOutBack"}, {"loopType", "pingPong"}, {"delay", 1.75}});
		//or you can declare a separate hashtable and pass it into the function like below
		Hashtable parameters = new Hashtable();
		// RotateBy amounts are fractions of a full turn, so 0.25 is a quarter turn.
		parameters.Add("x",.25);
		parameters.Add("easeType", "easeInOutBack");
		parameters.Add("loopType", "pingPong");
		parameters.Add("delay", .4);
		iTween.RotateBy(gameObject, parameters);
		
		//visit http://itween.pixelplacement.com/documentation.php for a full list of method details
		
	}
}
