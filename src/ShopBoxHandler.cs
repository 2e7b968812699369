/*
 * Runs the shop menu: BuyShop or SellShop opens the menu and passes an item list and a shop type
 * to InitShop, which gives the type to the detail viewer and the list to the grid viewer. While
 * the menu is open, a selection in the grid sets the detail viewer's item, and a sold-out notice
 * from the detail viewer removes that item from the grid. CLOSE detaches both handlers that OPEN
 * attaches, so each OPEN should be matched by one CLOSE or the handlers pile up.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopBoxHandler : MenuHandlerSingletonMonoBehaviour<ShopBoxHandler> {

	public ShopViewer shopViewer;
	public ShopDetailViewer shopDetailViewer;
	public ShopType shopType;
	public GameObject backButton;
	List<SOItem> items;
	
	public GameObject shopActorHandler;

	public void SetActor(SOActor actor = null){
		if(actor == null){
			shopActorHandler.SetActive(false);
			return;
		}else{
			shopActorHandler.SetActive(true);
			shopActorHandler.GetComponent<ShopActorHandler>().SetActor(actor);
		}
	}

	void Start () {
		
	}

	//Function to initialize the shop with items list and the type of shop
	public void InitShop(List<SOItem> items, ShopType type){
		shopType = type;
		shopDetailViewer.ShopType = type;

		this.items = items;
		shopViewer.ItemList = this.items;
		shopViewer.LoadItems();
	}

	void OnItemSelected(ShopViewer sender, ShopItemHandler handler){
		shopDetailViewer.Item = handler.Item;
	}

	void OnItemSoldOut(ShopDetailViewer sender){
		shopViewer.RemoveItem(sender.Item);
	}


	public override void OPEN (){
		base.OPEN();
		shopViewer.onItemSelected += OnItemSelected;
		shopDetailViewer.onItemSoldOut += OnItemSoldOut;

		// On console input, focus starts on the back button so the controller has a selected
		// element.
		if(InputManager.shared().isOnConsole){
			EventSystem.current.SetSelectedGameObject(backButton);
		}
	}

	public override void CLOSE (){
		base.CLOSE();
		shopViewer.onItemSelected -= OnItemSelected;
		shopDetailViewer.onItemSoldOut -= OnItemSoldOut;
	}

	public void BuyShop(SOShopItems itemShop){
		OPEN();
		ShopBoxHandler.shared().InitShop(itemShop.itemList,ShopType.Buy);
	}

	public void SellShop(){
		OPEN();
		List<InventoryItem> allItems = Singleton<InventoryController>.shared().AllItems;
		List<SOItem> items = new List<SOItem>();

		//Select all item that is not quest item
		foreach(InventoryItem item in allItems){
			// Only stocked entries of category Item or Book are offered; for example, a Book with
			// quantity 0 is skipped.
			if(item.quantity>0){
				if(item.SOItem.itemCategory == InventoryItemType.Item || item.SOItem.itemCategory == InventoryItemType.Book){
					items.Add(item.SOItem);
				}
			}
		}
		ShopBoxHandler.shared().InitShop(items,ShopType.Sell);
	}

}
