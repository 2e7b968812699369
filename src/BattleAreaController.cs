/*
 * Makes props that enter this trigger volume see-through while the battle area exists, and
 * restores them before the area destroys itself. Objects on the Probs layer get a BasicProp if
 * they lack one, and only props flagged removeAtBattleArea are changed.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleAreaController : MonoBehaviour {

	List<GameObject> transparantObject;
	// Use this for initialization
	void Awake () {
		transparantObject = new List<GameObject> ();
	}

	void OnTriggerEnter(Collider other){
		if (other.gameObject.layer == LayerMask.NameToLayer("Probs")) {
			BasicProp prop = other.GetComponent<BasicProp> ();
			if (prop == null) {
				prop = other.gameObject.AddComponent<BasicProp> ();
			}
			if (prop == null) {
				return;
			}
			if (!prop.removeAtBattleArea) {
				return;
			}
			prop.setTransparent (true);
			// Remembered so RemoveMe can undo the transparency.
			transparantObject.Add (other.GetComponent<Collider>().gameObject);
		}
	}

	public void RemoveMe(){
		foreach (GameObject go in transparantObject) {
			BasicProp prop = go.GetComponent<BasicProp> ();
			if (prop == null) {
				prop = go.AddComponent<BasicProp> ();
			}
			if (!prop.removeAtBattleArea) {
				continue;
			}
			prop.setTransparent (false);
		}

		Destroy (gameObject);
	}
}
