using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a canvas reference set in the inspector. Start does nothing.
/// </summary>
public class UISpawner : MonoBehaviour
{
	public Transform transCanvas;

	// Use this for initialization
	void Start ()
	{
		
	}

}
