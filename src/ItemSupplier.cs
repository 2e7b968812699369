/*
 * Moves a fixed amount of one item between the player and the shared controllers. TakeItem and
 * RemoveItem change only the inventory, while BuyItem and SellItem also exchange currency. Each
 * then reports quest progress, and RemoveItem and SellItem report it only after the removal
 * succeeds.
 */
using UnityEngine;
using Alriria.Core;
using Alriria.Core.Controller;

public class ItemSupplier : MonoBehaviour {

	public SOItem item;
	public int amount;

	public AudioClip takeItemAudio;

	void Start () {
	}

	public virtual void TakeItem( bool force = false ) {

		if ( item == null ) return;
        // add item to inventory
        Alriria.Core.Singleton< InventoryController >.shared().AddItem( item , amount );
		// add quest progress if any
		Singleton< QuestController >.shared().UpdateQuest( MissionType.Obtain , item , amount );
	}
		
	public void RemoveItem() {

		if ( item == null ) return;
		// remove item from inventory
		if(Alriria.Core.Singleton< InventoryController >.shared().RemoveItem( item , amount ))
			Singleton< QuestController >.shared().UpdateQuest( MissionType.Obtain , item , amount );
	}

	public bool BuyItem() {

		if ( item == null ) return false;
        // pay the price
        Currency price = item.itemPrice.buyPrice;
        // Scales the unit buy price by amount using Currency's own operator, so the purchase is
        // one payment.
        price *= amount;
        // PayMoney's result decides everything: items are added and quest progress sent only if
        // payment went through, and that same result is returned.
        bool buyable = Alriria.Core.Singleton< CurrencyController >.shared().PayMoney( price );
        if(buyable == true) {
            // add item to inventory
            Alriria.Core.Singleton< InventoryController >.shared().AddItem( item , amount );

            // add quest progress if any
            Singleton< QuestController >.shared().UpdateQuest( MissionType.Buy , item , amount );
        }
		return buyable;
	}

	public void SellItem() {

		if ( item == null ) return;
        // remove item from inventory
        if(Alriria.Core.Singleton< InventoryController >.shared().RemoveItem( item , amount ))
        {
        	// Money is credited only after the inventory removal succeeds, so selling an item the
        	// player lacks yields nothing.
        	Currency price = item.itemPrice.sellPrice;
        	price *= amount;
            Alriria.Core.Singleton< CurrencyController >.shared().AddMoney( price );
            // add quest progress if any
            Singleton< QuestController >.shared().UpdateQuest( MissionType.Sell , item , amount );
        }
	}

	public void PlayAudio() {
		
		if(takeItemAudio != null)
			Alriria.Core.SingletonMonoBehaviour<AudioController>.shared ().PlayClipAtPoint (takeItemAudio, Vector3.zero);
	}

}
