/*
 * Builds reward slots from a prefab: one for XP and one per currency whose amount is above zero.
 * Each call adds new slots without removing earlier ones.
 */
using UnityEngine;

public class RewardCoinXPContentViewer : MonoBehaviour {

	public GameObject ItemSlotPrefab;

	public GameObject CoinPanel;
	public GameObject XpPanel;

	public Currency coin;
	public int xp;

	public void SetXP (int exp){
		// The XP slot is added even when exp is 0, unlike the currency slots.
		GameObject slot = CreateItemWithSlot(exp, PaymentCurrencyType.XPPoint);
		// The one-argument SetParent keeps the slot's world position rather than its local layout.
		slot.GetComponent<RectTransform> ().SetParent (XpPanel.GetComponent<RectTransform> ());
	}

	public void SetCurrency(Currency coin){
		if (coin.graphite > 0) {
			GameObject slot = CreateItemWithSlot(coin.graphite, PaymentCurrencyType.Graphite);
			slot.GetComponent<RectTransform> ().SetParent (CoinPanel.GetComponent<RectTransform> ());
		}

		if (coin.buckyballs > 0) {
			GameObject slot = CreateItemWithSlot(coin.buckyballs, PaymentCurrencyType.Buckyball);
			slot.GetComponent<RectTransform> ().SetParent (CoinPanel.GetComponent<RectTransform> ());
		}

		if (coin.diamonds > 0) {
			GameObject slot = CreateItemWithSlot(coin.diamonds, PaymentCurrencyType.Diamond);
			slot.GetComponent<RectTransform> ().SetParent (CoinPanel.GetComponent<RectTransform> ());
		}
	}

	private GameObject CreateItemWithSlot(int value, PaymentCurrencyType type)
	{
		GameObject obj = Object.Instantiate (ItemSlotPrefab) as GameObject;
		obj.GetComponent<AmountSlotViewer> ().SetValue (value, type);

		return obj;
	}
}
