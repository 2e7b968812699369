/*
 * Adds an inventory item's scene object reference and a coroutine that loads the item's outline
 * sprite from Resources asynchronously, then hands it to a callback.
 */
using System;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ApparatusItem : SOItem
{
    public GameObject tracingObject;

    public IEnumerator LoadAsyncApparatusSpriteOutline(Action<Sprite> assignSprite)
    {
        // Outline sprites sit in an "Outline/" subfolder under the item's sprite path, and their
        // names get the prefix "Outline.".
        string itemSpritePath = spritePath + "Outline/Outline." + itemSpriteName;

        ResourceRequest resReq = Resources.LoadAsync<Sprite>(itemSpritePath);
        while (!resReq.isDone)
        {
            yield return 0;
        }
        // When the asset is missing, the callback is never invoked, so the caller keeps whatever
        // sprite it already had.
        if (resReq.asset == null)
        {
            Debug.LogError(itemDescriptionKey + " : Can't load objectSprite at path : " + itemSpritePath);
            yield break;
        }
        assignSprite((resReq.asset as Sprite));
    }
}
