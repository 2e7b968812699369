/*
 * Holds a creature model reference; its Start does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsViewer : MonoBehaviour {
	
	public BaseCreatureModel creatureModel;
	
	void Start () {
		
		
	}
	
	
	
}
