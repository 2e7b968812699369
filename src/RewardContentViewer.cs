/*
 * Reward list entry showing an item's sprite, localized name and quantity; selection raises
 * OnClick but never creates an item button.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardContentViewer : ContentViewer {
	public GameObject TextQtyPanel;				// show the quantity of the item.
	public InventoryItem item;
	
	public virtual void SetItem(InventoryItem inventoryItem){
		item = inventoryItem;
		image.sprite = item.SOItem.itemSprite;
		title.text = SmartLocalization.LanguageManager.Instance.GetTextValue(item.SOItem.objectID);
		SetItemQuantity(item.quantity);
	}
	
	protected override void OnButtonClick (bool value)
	{
		base.OnButtonClick (value);
	}

	public virtual void Refresh(){
		OnButtonClick(true);
		item.RefreshQuantity();
		SetItemQuantity(item.quantity);
	}

	void SetItemQuantity(int quantity){
		// The count is always shown, even for one or zero, and is read from a Text on TextQtyPanel
		// itself, not a child.
		TextQtyPanel.SetActive(true);
		TextQtyPanel.GetComponent<Text>().text = quantity.ToString();
	}
}
