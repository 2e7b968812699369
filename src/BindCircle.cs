using UnityEngine;
using UnityEngine.UI;

public class BindCircle : MonoBehaviour {

	/// <summary>
	/// Drives both colour and fill from a 0 to 100 value every frame; Awake needs an Image on the
	/// same object.
	/// </summary>
	[Range(0, 100)]
	public float percentage;
	public Color start;
	public Color end;
	Image image;

	// Use this for initialization
	void Awake () {
		image = GetComponent<Image>();		
	}
	
	// Update is called once per frame
	void Update () {
		image.color = Color.Lerp(start, end, percentage / 100.0f);
		image.fillAmount = percentage / 100.0f;
	}
}
