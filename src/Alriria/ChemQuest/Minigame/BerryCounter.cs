/*
 * Counts the distinct berries inside this object's trigger; the list stops a repeated enter or
 * exit for the same berry from changing berryCount twice.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Alriria.ChemQuest.Minigame {
public class BerryCounter : MonoBehaviour {
	List<Berry> berries;
	public int berryCount;

	// Use this for initialization
	void Start () {
		berries			= new List<Berry>();
		berryCount		= 0;
	}

	void OnTriggerEnter2D (Collider2D c) {
		Berry berry = c.GetComponent<Berry>();
		if (berry && !berries.Contains(berry)) {
			berries.Add(berry);
			berryCount++;
		}
	}

	void OnTriggerExit2D (Collider2D c) {
		Berry berry = c.GetComponent<Berry>();
		if (berry && berries.Contains(berry)) {
			berries.Remove(berry);
			berryCount--;
		}
	}
}
}
