/*
 * Shows or hides every direct child of hudContainer in one call on the shared instance.
 */
using UnityEngine;
using Alriria.Core;

public class HUDManager : SingletonMonoBehaviour<HUDManager> {
	
	public GameObject hudContainer;
	
	public void SetAllActive(bool isActive){
		foreach(Transform child in hudContainer.transform){
			child.gameObject.SetActive(isActive);
		}
	}
}
