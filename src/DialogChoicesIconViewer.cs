/*
 * Shows the sprite for a dialog action type on the Image of the same GameObject.
 */
using UnityEngine;
using System.Collections;using UnityEngine.UI;

public class DialogChoicesIconViewer : MonoBehaviour {

	public Sprite defaultSprite;
	public Sprite bondingSprite;
	public Sprite buySprite;
	public Sprite craftingSprite;
	public Sprite tracingSprite;
	public Sprite otherOkSprite;

	public void SetType(DialogActionType type)
	{
		// Any action type without its own case falls back to otherOkSprite.
		Sprite sprite = otherOkSprite;
		switch (type) {
		case DialogActionType.Default:
			sprite = defaultSprite;
			break;
		case DialogActionType.Buy:
			sprite = buySprite;
			break;
		case DialogActionType.BondPetticle:
			sprite = bondingSprite;
			break;
		case DialogActionType.MakePotion:
			sprite = craftingSprite;
			break;
		case DialogActionType.MakeApparatus:
			sprite = tracingSprite;
			break;
		}
		// Needs an Image component on this GameObject, which is looked up again on every call.
		GetComponent<Image>().sprite = sprite;
	}
}
