/*
 * Shows one action button whose image depends on its ItemButtonType. SetButton stores the type and
 * then picks the matching sprite from eight sprites assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemContentButton : ContentButton {

	public Sprite equipSprite;
	public Sprite unequipSprite;
	public Sprite useSprite;
	public Sprite confirmSprite;
	public Sprite getSprite;
	public Sprite upgradeSprite;
	public Sprite buySprite;
	public Sprite sellSprite;

	public override void SetButton (ItemButtonType buttonType){
		itemButtonType = buttonType;
		// Confirm is the fallback, so any button type without a case below still gets a picture.
		Sprite useThisSprite = confirmSprite; 
		switch (itemButtonType){
			case ItemButtonType.Confirm : 	useThisSprite = confirmSprite;	break;
			case ItemButtonType.Unequip :	useThisSprite = unequipSprite;	break;
			case ItemButtonType.Equip :		useThisSprite = equipSprite;	break;
			case ItemButtonType.Use :		useThisSprite = useSprite;		break;
			case ItemButtonType.Get :		useThisSprite = getSprite;		break;
			case ItemButtonType.Upgrade :	useThisSprite = upgradeSprite;	break;
			case ItemButtonType.Buy :		useThisSprite = buySprite;		break;
			case ItemButtonType.Sell :		useThisSprite = sellSprite;		break;
		}
		image.sprite = useThisSprite;
	}
}
