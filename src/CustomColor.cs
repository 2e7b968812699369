/*
 * Serializable pairing of a TabGrouping value with a Unity Color.
 */
using UnityEngine;

[System.Serializable]
public class CustomColor
{
	public TabGrouping name;
	public Color color;
	
	public CustomColor(TabGrouping enumName, Color enumColor)
	{
		this.name = enumName;
		this.color = enumColor;
	}
}
