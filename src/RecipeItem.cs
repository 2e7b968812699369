/*
 * Recipe item that holds a recipe sprite plus a path and name for an instruction sprite. A
 * coroutine loads the instruction sprite from Resources asynchronously and passes it to a
 * callback.
 */
using System;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RecipeItem : SOItem
{
    public string instructionSpritePath;
    public string instructionSpriteName;
    public Sprite recipeSprite;

    public IEnumerator LoadAsyncInstructionSprite(Action<Sprite> assignInstructionSprite)
    {
        // Path and name are joined directly, so the path has to end with its own separator.
        string instructionSpriteCompletePath = instructionSpritePath + instructionSpriteName;

        ResourceRequest resReq = Resources.LoadAsync<Sprite>(instructionSpriteCompletePath);
        while (!resReq.isDone)
        {
            yield return 0;
        }
        // When the load fails, only an error is logged and the callback is skipped.
        if (resReq.asset == null)
        {
            Debug.LogError(name + " : Can't load background at path : " + instructionSpriteCompletePath);
            yield break;
        }
        assignInstructionSprite((resReq.asset as Sprite));
    }
}
