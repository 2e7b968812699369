/*
 * Stat row variant whose comparison arrow keeps the better or worse colour but is reset to no
 * rotation after the base class rotates it.
 */
using UnityEngine;

public class StatsAttributePanelViewer : AttributePanelViewer {

	public override void CompareValue(float lhv , float rhv)
	{
		base.CompareValue(lhv , rhv);
		toImage.GetComponent<RectTransform>().rotation = Quaternion.identity;

	}

	public override void CompareValueSmallerBetter(float lhv , float rhv)
	{
		base.CompareValueSmallerBetter(lhv , rhv);
		toImage.GetComponent<RectTransform>().rotation = Quaternion.identity;
		
	}



}
