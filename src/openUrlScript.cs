/*
 * Component whose public method opens the given URL with Unity's Application.OpenURL.
 */
using UnityEngine;

public class openUrlScript : MonoBehaviour
{
	public void OpenUrl(string url)
	{
		Application.OpenURL(url);
	}
}
