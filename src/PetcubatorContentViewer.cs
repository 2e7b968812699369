/*
 * List entry for an inventory item that shows a Confirm item button while selected and hides its
 * count badge when only one is held.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetcubatorContentViewer : ContentViewer {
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
		if(value){
			ItemButton.SetActive(true);
			itemButton.GetComponent<ContentButton>().SetButton(ItemButtonType.Confirm);
		}else{
			ItemButton.SetActive(false);
		}
	}
	
	public virtual void Refresh(){
		// Acts as if selected first, raising OnClick(true) and showing the button, then rereads
		// the quantity.
		OnButtonClick(true);
		item.RefreshQuantity();
		SetItemQuantity(item.quantity);
	}
	
	void SetItemQuantity(int quantity){
		if(quantity > 1){
			TextQtyPanel.SetActive(true);
			TextQtyPanel.GetComponentInChildren<Text>().text = quantity.ToString();
		}else if(quantity == 1){
			TextQtyPanel.SetActive(false);
		}else if(item.quantity <= 0){
			Destroy(this.gameObject);
		}
	}
}
