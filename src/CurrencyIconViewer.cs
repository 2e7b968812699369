/*
 * Sets the Image on this object to the sprite matching a payment currency type.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyIconViewer : MonoBehaviour {
	public Sprite graphiteSprite;
	public Sprite buckyballSprite;
	public Sprite diamondSprite;
	public Sprite petticlePointSprite;
	public Sprite XPSprite;

	public void SetType(PaymentCurrencyType type){
		// Defaults to the graphite sprite, so any PaymentCurrencyType value without a case below
		// shows graphite; XPPoint, for example, maps to XPSprite.
		Sprite selectedPrefab = graphiteSprite;
		switch(type){
		case PaymentCurrencyType.Graphite: selectedPrefab = graphiteSprite;
			break;
		case PaymentCurrencyType.Buckyball: selectedPrefab = buckyballSprite;
			break;
		case PaymentCurrencyType.Diamond: selectedPrefab = diamondSprite;
			break;
		case PaymentCurrencyType.PetticlePoint: selectedPrefab = petticlePointSprite;
			break;
		case PaymentCurrencyType.XPPoint: selectedPrefab = XPSprite;
			break;
		}
		// Display spriteImage.
		GetComponent<Image>().sprite = selectedPrefab;
	}
}
