/*
 * Shows a stat as "current/max" text plus a Slider filled to current over max, refreshing both
 * whenever either value is set.
 */
using UnityEngine;

public class BarAttributePanelViewer : AttributePanelViewer {

	public GameObject barSlider;
	protected string maxValue = "0";
	public override string CurrentValue
	{
		set {
			currValue = value;
			// The text reads e.g. "30/100"; until MaxValue is set, the max part is the default
			// "0".
			if(currentTextValue.GetComponent<UnityEngine.UI.Text>().text != currValue+"/"+maxValue)
			{
				currentTextValue.GetComponent<UnityEngine.UI.Text>().text = currValue+"/"+maxValue;
			}
			UpdateSlider();
		}
		get{ return currValue; }
	}
	
	public virtual string MaxValue
	{
		set {
			maxValue = value;
			if(currentTextValue.GetComponent<UnityEngine.UI.Text>().text != currValue+"/"+maxValue)
			{
				currentTextValue.GetComponent<UnityEngine.UI.Text>().text = currValue+"/"+maxValue;
			}
			UpdateSlider();
		}
		get{ return maxValue; }
	}
	
	/// <summary>
	/// Both strings go through float.Parse, so a non-numeric value throws; "30" and "100" give a
	/// slider from 0 to 100 at 30.
	/// </summary>
	private void UpdateSlider()
	{
		barSlider.GetComponent<UnityEngine.UI.Slider>().minValue = 0;
		barSlider.GetComponent<UnityEngine.UI.Slider>().maxValue = float.Parse(maxValue);
		barSlider.GetComponent<UnityEngine.UI.Slider>().value = float.Parse(currValue);
	}
}
