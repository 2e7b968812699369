/*
 * Shows an amount as text next to the icon for its payment currency.
 */
using UnityEngine;
using UnityEngine.UI;

public class AmountSlotViewer : MonoBehaviour
{
    public Text textObject;
    public CurrencyIconViewer iconViewer;

    public void SetValue(int value, PaymentCurrencyType type)
    {
        textObject.text = value.ToString();
        iconViewer.SetType(type);
    }
}
