using UnityEngine;

// Supplies the shopitem script to the nearby object

public class ShopSupplier : MonoBehaviour {

	public SOShopItems ShopItemList;
	
	// Open buy shop
	public void OpenBuyShop(SOActor actor = null) {
		// With no item list assigned, no shop window opens. The actor argument is not used.
		if (ShopItemList == null) {
			return;
		}

		// Open window
		Alriria.Core.SingletonMonoBehaviour<UIGeneralManager>.shared().ShowShopWindow(true, ShopItemList);
	}

	// Open sell shop
	public void OpenSellShop(SOActor actor = null) {
	}
}
