/*
 * Grants a starting currency amount and a list of items, using the ItemSupplier on the same object
 * to add each item.
 */
using System.Collections.Generic;
using UnityEngine;
using Alriria.Core;

public class FreeItemTrigger : MonoBehaviour {
    public Currency startMoney;
    
	public List<ItemWithAmount> items;

	private void Start () 
	{
		
	}
	
	public void AddItems ()
	{
		Singleton<CurrencyController>.shared().AddMoney(startMoney, false);

		ItemSupplier supplier = GetComponent<ItemSupplier>();
		foreach (ItemWithAmount item in items)
		{
			if (item == null)
			{
				continue;
			}

			// The supplier's item and amount are overwritten for each entry before it is taken, so
			// the supplier ends up holding the last non-null entry.
			supplier.item = item.item;
			supplier.amount = item.qty;
			supplier.TakeItem(false);
		}
	}
}
