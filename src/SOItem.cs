using UnityEngine;
using System;
using System.Collections.Generic;
using Alriria.Core;
using System.Collections;
using SmartLocalization;

/// <summary>
/// Base for inventory items. Sprites are loaded from Resources by name, so renaming an asset breaks
/// every path built from spritePath and itemSpriteName.
/// </summary>
[System.Serializable]
public abstract class SOItem : BaseObject
{
	public string itemDescriptionKey;
	public string itemSpriteName;
	public InventoryItemType itemCategory;
	public string spritePath;
	public string itemLevel;
	
	/// <summary>
	/// The inspector limits how many of this item one slot holds to the range 1 to 99.
	/// </summary>
	[Range (1, 99)]
	public int itemStackLimit;

	public Tradeable itemPrice = null;

	/// <summary>
	/// Each read does a synchronous Resources.Load and logs an error when the sprite is missing, so
	/// cache the result instead of reading it every frame.
	/// </summary>
	public Sprite itemSprite {
		get{
			return GetItemSpriteFull ();
		}
	}
	
	/// <summary>
	/// The object ID also serves as the localization key for the item name.
	/// </summary>
	public string GetItemName () {
		return LanguageManager.Instance.GetTextValue (objectID);
	}

	public string GetItemDescription () {
		return LanguageManager.Instance.GetTextValue (itemDescriptionKey);
	}

	/// <summary>
	/// itemLevel is a string appended as is. For example, "3" gives "UI/Generic/InvSlot_BG_Lv3". No
	/// error is logged here when the sprite is missing.
	/// </summary>
	public Sprite GetItemBG () {
		string spritePath = "UI/Generic/InvSlot_BG_Lv" + itemLevel;

		Sprite sprite = Resources.Load<Sprite> (spritePath);

		return sprite;
	}

	public Sprite GetItemSpriteThumbnail () {
		// spritePath must end with a separator. For example, "Items/" plus "THUMB." plus "Apple"
		// gives "Items/THUMB.Apple".
		string spritePath = this.spritePath + "THUMB." + itemSpriteName;
		Sprite sprite = Resources.Load<Sprite> (spritePath);
		
		if (sprite == null) {
			Debug.LogError (itemDescriptionKey + " : " + "Can't load item sprite at path : " + spritePath);
		}
		
		return sprite;
	}
	
	public Sprite GetItemSpriteFull () {
		string spritePath = this.spritePath + "FULL." + itemSpriteName;
		Sprite sprite = Resources.Load<Sprite> (spritePath);
		
		if (sprite == null) {
			Debug.LogError (itemDescriptionKey + " : " + "Can't load item sprite at path : " + spritePath);
		}
		
		return sprite;
	}
	
	public Sprite GetItemSpriteSlot () {
		string spritePath = this.spritePath + "SLOT." + itemSpriteName;
		Sprite sprite = Resources.Load<Sprite> (spritePath);
		
		if (sprite == null) {
			Debug.LogError (itemDescriptionKey + " : " + "Can't load item sprite at path : " + spritePath);
		}
		
		return sprite;
	}

	/// <summary>
	/// Run this as a coroutine. It yields once per frame until the load finishes, and it never
	/// calls the callback when the asset is missing.
	/// </summary>
	public IEnumerator LoadAsyncItemBG (Action<Sprite> assignBtnBG) {
		string itemSpriteBGPath = "UI/Generic/InvSlot_BG_Lv" + itemLevel;
		
		ResourceRequest resReq = Resources.LoadAsync<Sprite> (itemSpriteBGPath);
		
		while (!resReq.isDone) {
			yield return 0;
		}
		if ((resReq.asset) == null) {
			Debug.LogError (this.name + " : " + "Can't load background at path : " + itemSpriteBGPath);
			yield break;
		}
		
		//If needed, we can encapsulate the load inside a function that we pass as callback to LoadAsync to process the asset (ex:load Prefab to get a material)
		assignBtnBG ((resReq.asset) as Sprite);
	}

	/// <summary>
	/// Same as LoadAsyncItemBG, with "_Circle" appended to the path for the rounded variant.
	/// </summary>
	public IEnumerator LoadAsyncItemBGRounded (Action<Sprite> assignBtnBG) {
		string itemSpriteBGRoundedPath = "UI/Generic/InvSlot_BG_Lv" + itemLevel + "_Circle";
		
		ResourceRequest resReq = Resources.LoadAsync<Sprite> (itemSpriteBGRoundedPath);
		
		while (!resReq.isDone) {
			yield return 0;
		}
		if ((resReq.asset) == null) {
			Debug.LogError (this.name + " : " + "Can't load background at path : " + itemSpriteBGRoundedPath);
			yield break;
		}
		
		//If needed, we can encapsulate the load inside a function that we pass as callback to LoadAsync to process the asset (ex:load Prefab to get a material)
		assignBtnBG ((resReq.asset) as Sprite);
	}

	/// <summary>
	/// The callback receives the sprite only when the load succeeds. On failure it is skipped, so
	/// the caller's slot keeps its previous image.
	/// </summary>
	public IEnumerator LoadAsyncItemSpriteThumbnail (Action<Sprite> assignSprite) {
		string itemSpritePath = this.spritePath + "THUMB." + itemSpriteName;
		
		ResourceRequest resReq = Resources.LoadAsync<Sprite> (itemSpritePath);
		
		while (!resReq.isDone) {
			yield return 0;
		}
		if ((resReq.asset) == null) {
			Debug.LogError (itemDescriptionKey + " : " + "Can't load objectSprite at path : " + itemSpritePath);
			yield break;
		}
		
		//If needed, we can encapsulate the load inside a function that we pass as callback to LoadAsync to process the asset (ex:load Prefab to get a material)
		assignSprite ((resReq.asset) as Sprite);
	}

	public IEnumerator LoadAsyncItemSpriteFull (Action<Sprite> assignSprite) {
		string itemSpritePath = this.spritePath + "FULL." + itemSpriteName;
		
		ResourceRequest resReq = Resources.LoadAsync<Sprite> (itemSpritePath);
		
		while (!resReq.isDone) {
			yield return 0;
		}
		if ((resReq.asset) == null) {
			Debug.LogError (itemDescriptionKey + " : " + "Can't load objectSprite at path : " + itemSpritePath);
			yield break;
		}
		
		//If needed, we can encapsulate the load inside a function that we pass as callback to LoadAsync to process the asset (ex:load Prefab to get a material)
		assignSprite ((resReq.asset) as Sprite);
	}

	/// <summary>
	/// Inv_Frame is shared by all items, so the path does not depend on this item's fields.
	/// </summary>
	public IEnumerator LoadAsyncItemFrame (Action<Sprite> assignBtnFrame) {
		string frameSpritePath = "UI/Generic/Inv_Frame";
		
		ResourceRequest resReq = Resources.LoadAsync<Sprite> (frameSpritePath);
		
		while (!resReq.isDone) {
			yield return 0;
		}
		if ((resReq.asset) == null) {
			Debug.LogError (this.name + " : " + "Can't load frame at path : " + frameSpritePath);
			yield break;
		}
		
		//If needed, we can encapsulate the load inside a function that we pass as callback to LoadAsync to process the asset (ex:load Prefab to get a material)
		assignBtnFrame ((resReq.asset) as Sprite);
	}

	/// <summary>
	/// InvSlot_Frame is the slot frame, a different asset from the Inv_Frame loaded by
	/// LoadAsyncItemFrame.
	/// </summary>
	public IEnumerator LoadAsyncSlotFrame (Action<Sprite> assignBtnFrame) {
		string frameSpritePath = "UI/Generic/InvSlot_Frame";
		
		ResourceRequest resReq = Resources.LoadAsync<Sprite> (frameSpritePath);
		
		while (!resReq.isDone) {
			yield return 0;
		}
		if ((resReq.asset) == null) {
			Debug.LogError (this.name + " : " + "Can't load frame at path : " + frameSpritePath);
			yield break;
		}
		
		//If needed, we can encapsulate the load inside a function that we pass as callback to LoadAsync to process the asset (ex:load Prefab to get a material)
		assignBtnFrame ((resReq.asset) as Sprite);
	}
}
