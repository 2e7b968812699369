/*
 * Binds the inherited currency display to the player's currency in Awake.
 */
using UnityEngine;
using Alriria.Core;
using UnityEngine.UI;

public class PlayerCurrencyViewer : CurrencyViewer {
    void Awake() {
        coins = Singleton<CurrencyController>.shared().PlayerCurrency;
    }
}
