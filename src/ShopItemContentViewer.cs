using UnityEngine;

/// <summary>
/// Shop entry that reuses the inventory layout with a price and a Buy or Sell button.
/// </summary>
public class ShopItemContentViewer : InventoryContentViewer {
	public GameObject currencyIcon;
	public GameObject currencyPrice;
	private ShopType shopType;

	public virtual void SetItem(SOItem soItem){
		// Shop goods are wrapped as a quantity of 1, which hides the count label.
		SetItem(new InventoryItem(soItem, 1));
	}

	public void SetPrice(Currency price){
		// SplitCurrency is called twice, once for the currency type and once for the amount.
		currencyIcon.GetComponent<CurrencyIconViewer>().SetType(price.SplitCurrency().Key);
		currencyPrice.GetComponent<UnityEngine.UI.Text>().text = price.SplitCurrency().Value.ToString();
	}

	public void SetShopType(ShopType type){
		shopType = type;
	}

	/// <summary>
	/// Check item button type for Display Button, based on the type event.
	/// </summary>
	public override void CheckItemButton (bool isSelected)
	{
		if(isSelected){
			ItemButton.SetActive(true);
			switch(shopType){
			case ShopType.Buy: // Buy button
				itemButton.GetComponent<ContentButton>().SetButton(ItemButtonType.Buy);
				break;
			case ShopType.Sell: // Sell button
				itemButton.GetComponent<ContentButton>().SetButton(ItemButtonType.Sell);
				break;
			// Any shop type other than Buy or Sell hides the button after it was just shown.
			default: // none of Buy/Sell button
				ItemButton.SetActive(false);
				break;
			}
		}else{
			ItemButton.SetActive(false);
		}
	}

	/// <summary>
	/// Shop entries never show the equipped marker.
	/// </summary>
	public override void CheckItemStatus ()
	{
		// No equip render item status.
		if(ItemStatusObject.activeSelf){
			ItemStatusObject.SetActive(false);
		}
	}
}
