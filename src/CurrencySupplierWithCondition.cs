/*
 * Gates both currency calls on a state requirement. Unless force is true, a set but unmet
 * requirement blocks the call, and with no requirement the call always reaches the base.
 */
using UnityEngine;

public class CurrencySupplierWithCondition : CurrencySupplier {

    public SOStateRequirement stateRequirement;

    public override void TakeMoney(bool force = false)
    {
        if (force == false && stateRequirement != null && !stateRequirement.isGameStateMeet()) return;

        base.TakeMoney(false);
    }

	public override void PayMoney( bool force = false ) {

		if ( force == false && stateRequirement != null && !stateRequirement.isGameStateMeet() ) return;

		base.PayMoney (false);

	}
}
