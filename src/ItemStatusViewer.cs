/*
 * Sets a status badge image from an ItemStatusType, choosing one of six equipped sprites or hiding
 * the badge.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemStatusViewer : MonoBehaviour {

	public Sprite equippedWeaponSprite;
	public Sprite equippedPetticleActive1Sprite;
	public Sprite equippedPetticleActive2Sprite;
	public Sprite equippedPetticleActive3Sprite;
	public Sprite equippedPetticlePassive1Sprite;
	public Sprite equippedPetticlePassive2Sprite;

	public void SetType (ItemStatusType type){
		Color color = Color.white;
		// White and the weapon sprite are the defaults, and any type without a case keeps them.
		Sprite sprite = equippedWeaponSprite;

		switch (type){
		// None hides the badge by making it fully transparent and clearing its sprite.
		case ItemStatusType.None : 					color = Color.clear; 	sprite = null; 						break;
		case ItemStatusType.Equipped_Weapon : 		sprite = equippedWeaponSprite; 							break;
		case ItemStatusType.Equipped_Active1 : 		sprite = equippedPetticleActive1Sprite; 				break;
		case ItemStatusType.Equipped_Active2 : 		sprite = equippedPetticleActive2Sprite; 				break;
		case ItemStatusType.Equipped_Active3 : 		sprite = equippedPetticleActive3Sprite; 				break;
		case ItemStatusType.Equipped_Passive1 : 	sprite = equippedPetticlePassive1Sprite; 				break;
		case ItemStatusType.Equipped_Passive2 : 	sprite = equippedPetticlePassive2Sprite; 				break;
		}
		GetComponent<Image>().color = color;
		GetComponent<Image>().sprite = sprite;
	}
}
