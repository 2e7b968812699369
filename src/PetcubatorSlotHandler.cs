/*
 * Shows the assigned item's sprite in slotImage, or makes the image transparent and empty when
 * Item is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetcubatorSlotHandler : MonoBehaviour {

	public Image slotImage;

	private SOItem item;
	public SOItem Item
	{
		get{ return item; }
		set{ 
			item = value;

			if (item == null) {
				slotImage.color = Color.clear;
				slotImage.sprite = null;
			} else {
				slotImage.color = Color.white;
				slotImage.sprite = item.itemSprite;
			}
		}
	}
}
