/*
 * Recipe view that remembers the UI selection present when it was created and shows a recipe
 * sprite. On Close it restores that selection for console input and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Alriria.Core;

public class RecipeImage : MonoBehaviour {

    private GameObject previousSelection;

    public RecipeImage()
    {
    }

    /// <summary>
    /// Awake runs during instantiation, before the creator moves focus to this view.
    /// previousSelection therefore holds whatever was selected before the view opened.
    /// </summary>
    void Awake()
    {
        if(EventSystem.current != null)
            previousSelection = EventSystem.current.currentSelectedGameObject;
    }

    public void SetRecipe(RecipeItem item)
    {
        GetComponent<Image>().sprite = item.recipeSprite;
    }

    public void Close()
    {
        if(SingletonMonoBehaviour<InputManager>.shared() != null && SingletonMonoBehaviour<InputManager>.shared().isOnConsole)
        {
            EventSystem.current.SetSelectedGameObject(previousSelection);

        }

        Destroy(gameObject);
    }
}
