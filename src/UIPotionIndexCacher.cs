/*
 * Holds one public integer, a cached potion index, on a game object.
 */
using UnityEngine;

public class UIPotionIndexCacher : MonoBehaviour {

	public int cachedPotIndex;

	void Start () {
	
	}
}
