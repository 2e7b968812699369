using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using Alriria.Core;
using System.Linq;					// For lambda arguments

/// <summary>
/// Crafting material entry that shows owned and required counts.
/// </summary>
public class CraftContentViewer : ContentViewer {
	public GameObject TextQtyPanel;				// show the quantity of the item.
	public GameObject adequateObject; 
	public InventoryItem item;
	private bool isAdequate;

	/// <summary>
	/// True when the inventory holds at least the required quantity. A missing item always counts
	/// as not adequate.
	/// </summary>
	public bool IsAdequate{
		get{
			if(item == null){
				return false;
			}
			int qty = Singleton<InventoryController>.shared ().GetItemQty (item.SOItem);
			return qty >= item.quantity;
		}
	}

	public virtual void SetItem(InventoryItem inventoryItem){
		item = inventoryItem;
		// Materials already in stock are not selectable; only missing ones can be picked to get or
		// buy.
		GetComponent<Toggle>().interactable = IsAdequate == false;		// can't click on crafting item.
		adequateObject.SetActive(IsAdequate);		// if the item is adequate for craft, show the adequateObject her.
		image.sprite = item.SOItem.itemSprite;
		title.text = LanguageManager.Instance.GetTextValue(item.SOItem.objectID);
		SetItemQuantity(item.quantity);
	}
	
	protected override void OnButtonClick (bool value)
	{
		base.OnButtonClick (value);
		CheckItemButton(value);
	}

	/// <summary>
	/// Call this after the inventory changes so the owned count and adequacy stay in step.
	/// </summary>
	public virtual void Refresh(){
		SetItemQuantity(item.quantity);
		GetComponent<Toggle>().interactable = IsAdequate == false;		// can't click on crafting item.
		adequateObject.SetActive(IsAdequate);		// if the item is adequate for craft, show the adequateObject her.
	}

	private void SetItemQuantity(int required){
		int currentQty = Singleton<InventoryController>.shared ().GetItemQty (item.SOItem);
		TextQtyPanel.SetActive(true);
		// Example: 2 owned of 5 needed shows "2/5".
		TextQtyPanel.GetComponentInChildren<Text> ().text = currentQty.ToString () + "/" + required.ToString ();
	}

	/// <summary>
	/// Check item button type for Display Button, based on the type event.
	/// </summary>
	public virtual void CheckItemButton(bool isSelected){
		if(isSelected){
			// Apparatus materials get a Get button; anything else gets Buy.
			if(item.SOItem is ApparatusItem){
				ItemButton.SetActive(true);
				itemButton.GetComponent<ContentButton>().SetButton(ItemButtonType.Get);
			}else{
				ItemButton.SetActive(true);
				itemButton.GetComponent<ContentButton>().SetButton(ItemButtonType.Buy);
			}
		}else{
			ItemButton.SetActive(false);
		}
	}
}
