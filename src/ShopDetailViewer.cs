using UnityEngine;
using Alriria.Core;
using UnityEngine.UI;

public class ShopDetailViewer : MonoBehaviour {
	public delegate void ShopDetailViewerDelegate(ShopDetailViewer sender);
	public event ShopDetailViewerDelegate onItemSoldOut;

	SOItem currentItem;
	int quantity;
	ShopType shopType;
	public ShopType ShopType{
		get{
			return shopType;
		}
		set{
			shopType = value;
			if(shopType == ShopType.Buy){
				BuyButton.image.sprite = buySprite;
			}
			if(shopType == ShopType.Sell){
				BuyButton.image.sprite = sellSprite;
			}
		}
	}

	void Awake(){
		BuyButton.onClick.AddListener(ButtonOnClick);
	}

	public Sprite buySprite;
	public Sprite sellSprite;
	public PlayerStatisticViewer statisticViewer;

	//Set the quantity to 1 and refresh the displayed value
	public void Refresh(){
		supplier.item = currentItem;

		itemName.text = SmartLocalization.LanguageManager.Instance.GetTextValue(Item.objectID);
		itemDescription.text = SmartLocalization.LanguageManager.Instance.GetTextValue(Item.itemDescriptionKey);
		itemImage.sprite = Item.itemSprite;
		itemImage.color = Color.white;

		itemOwnedQuantity.text = "Owned : " + InventoryController.shared().GetItemQty(currentItem).ToString();

		Quantity = 1;
	}

	//Set the Item to be displayed
	public SOItem Item{
		get{
			return currentItem;
		}
		set{
			// Selecting the same item again does nothing, so the quantity is not reset.
			if(currentItem == value){
				return;
			}

			currentItem = value;
			// Statistic changes are cleared first so a non-equipment item shows no leftover
			// comparison.
			statisticViewer.ResetChanges();
			if(currentItem is EquipmentItem){
				statisticViewer.ItemToEquipped = currentItem as EquipmentItem;
			}
			statisticViewer.DoUpdate();
			Refresh();
		}
	}

	//Set the quantity of the item and refresh the displayed price
	public int Quantity{
		get{
			return quantity;
		}
		set{
			// Without an item the quantity is left as is and nothing is redrawn.
			if(currentItem == null){
				return;
			}

			quantity = value;
			// The quantity always stays from 1 to 99 whatever is assigned.
			quantity = Mathf.Clamp(quantity,1,99);

			supplier.amount = quantity;

			itemQuantity.text = quantity.ToString();
		
			// The quantity must already be stored because SetItemPrice multiplies by it.
			if(shopType == ShopType.Buy){
				SetItemPrice(currentItem.itemPrice.buyPrice);
			}else if(shopType == ShopType.Sell){
				SetItemPrice(currentItem.itemPrice.sellPrice);
			}

			AddButton.SetActive(isQuantityCanBeIncreased());
			RemoveButton.SetActive(isQuantityCanBeDecreased());

			// When buying, the button is enabled only if the shown total, already multiplied by
			// quantity, is affordable.
			BuyButton.interactable = shopType != ShopType.Buy || CurrencyController.shared().IsAffordable(itemPrice.coins);
		}
	}

	public void IncreaseQuantityByOne(){
		Quantity ++;
		checkPointer();
	}

	//Function to check whether the quantity of an item can be increased by one or not.
	//Check is based on max quantity per slot. Max amount of coin the play has, and the max amount of item the player can hold
	public bool isQuantityCanBeIncreased(){
		if(currentItem == null){
			return false;
		}

		// Matches the clamp to 99 in Quantity.
		if(quantity + 1 >= 100){
			return false;
		}

		if(shopType == ShopType.Buy){
			// Buying is limited by inventory space and by coins for the total price.
			if(InventoryController.shared().IsMaxedOut(currentItem,quantity+1)){
				return false;
			}

			if(!CurrencyController.shared().IsAffordable(currentItem.itemPrice.buyPrice*(quantity+1))){
				return false;
			}
		}else if(shopType == ShopType.Sell){
			// Selling is limited by how many of the item the player owns.
			if(!InventoryController.shared().IsAffordable(currentItem,quantity+1)){
				return false;
			}
		}

		return true;
	}

	//Further check has been added to check whether quantity of the item can be decreased by one or not.
	//This will check the required amount of item in case of player wants to sell item.
	public bool isQuantityCanBeDecreased(){
		if(currentItem == null){
			return false;
		}
		
		if(quantity - 1 <= 0){
			return false;
		}
		if(shopType == ShopType.Buy){
			if(InventoryController.shared().IsMaxedOut(currentItem,quantity-1)){
				return false;
			}
			
			if(!CurrencyController.shared().IsAffordable(currentItem.itemPrice.buyPrice*(quantity-1))){
				return false;
			}
		}else if(shopType == ShopType.Sell){
			if(!InventoryController.shared().IsAffordable(currentItem,quantity-1)){
				return false;
			}
		}
		
		return true;
	}

	public void DecreaseQuantityByOne(){
		if(currentItem == null){
			return;
		}

		Quantity--;
		checkPointer();
	}

	private void checkPointer(){
		// When either arrow hides, console focus moves to the action button so it is not left on a
		// hidden control.
		if(AddButton.activeSelf == false || RemoveButton.activeSelf == false){
			if(InputManager.shared().isOnConsole){
				UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(BuyButton.gameObject);
			}
		}
	}

	public CurrencyViewer itemPrice;
	public Text itemQuantity;
	public GameObject AddButton;
	public GameObject RemoveButton;
	public Text itemOwnedQuantity;

	//Set the item price and display its value to the user
	public void SetItemPrice(Currency price){
		// Total price, for example a price of 5 with quantity 3 gives 15.
		itemPrice.coins = price*quantity;
	}

	//On button action pressed, the function will attempt to buy or sell the item to the player/NPC based on type of shop
	public void ButtonOnClick(){
		if(shopType == ShopType.Buy){
			gameObject.GetComponent<ItemSupplier>().BuyItem();
			Refresh();
		}else if(shopType == ShopType.Sell){
			gameObject.GetComponent<ItemSupplier>().SellItem();

			// When none are left after selling, listeners remove the item; otherwise the panel is
			// refreshed and the quantity reset.
			if(Singleton<InventoryController>.shared().GetItemQty(currentItem) <= 0){
				if(onItemSoldOut != null){
					onItemSoldOut(this);
				}
			}else{
				Refresh();
			}
		}
	}
	public Image itemImage;
	public Text itemName;
	public Text itemDescription;
	public Button BuyButton;
	public ItemSupplier supplier;
}
