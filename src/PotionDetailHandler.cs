/*
 * Shows one item-with-amount in three UI widgets: its sprite, its localized name followed by " x "
 * and the count, and its localized description; a null item changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class PotionDetailHandler : MonoBehaviour {
		
	public Image itemImage;
	public Text itemName;
	public Text itemDescription;

	public void SetItem(ItemWithAmount item){
		if(item == null){
			return;
		}
		itemImage.sprite = item.item.itemSprite;
		itemName.text = LanguageManager.Instance.GetTextValue(item.item.objectID) + " x " + item.qty;
		itemDescription.text = LanguageManager.Instance.GetTextValue(item.item.itemDescriptionKey);
	}
}
