/*
 * Hands its configured currency to the shared CurrencyController, adding it in TakeMoney or paying
 * it in PayMoney. Both return early when no currency is set, and subclasses override them to add
 * conditions.
 */
using UnityEngine;

public class CurrencySupplier : MonoBehaviour {

    public Currency currency;

    public virtual void TakeMoney(bool force = false)
    {
        if (currency == null) return;
        // add currency
        Alriria.Core.Singleton<CurrencyController>.shared().AddMoney(currency, false);
    }

	public virtual void PayMoney( bool force = false ) {

		if (currency == null) return;
		// pay currency
		Alriria.Core.Singleton<CurrencyController>.shared ().PayMoney (currency);
	}

}
