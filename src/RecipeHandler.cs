/*
 * Picks one of five recipe assets for a minigame type and enables the recipe button only when the
 * inventory can afford one. It shows the recipe as a prefab instantiated on the parent canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using Alriria.Core;

public class RecipeHandler : MonoBehaviour {

    public GameObject recipePrefab;

    public Button recipeButton;

    public RecipeItem HPRecipe;
    public RecipeItem DMGRecipe;
    public RecipeItem DEFRecipe;
    public RecipeItem ACCRecipe;
    public RecipeItem SPDRecipe;

    private GameObject recipeObject;
    private RecipeItem currRecipe;

    /// <summary>
    /// Types outside the five cases leave currRecipe null, and that null is passed to IsAffordable.
    /// </summary>
    public void SetMiniGameType(MiniGameType type)
    {
        currRecipe = null;

        switch (type)
        {
            case MiniGameType.AccuracyPotion: currRecipe = ACCRecipe; break;
            case MiniGameType.DefensePotion: currRecipe = DEFRecipe; break;
            case MiniGameType.DamagePotion: currRecipe = DMGRecipe; break;
            case MiniGameType.SpeedPotion: currRecipe = SPDRecipe; break;
            case MiniGameType.HPPotion: currRecipe = HPRecipe; break;
        }

        bool isAffordable = Singleton<InventoryController>.shared().IsAffordable(currRecipe, 1);

        recipeButton.interactable = isAffordable;

    }

    /// <summary>
    /// Uses the recipe chosen by the last SetMiniGameType call. The null check allows one view at a
    /// time, and once RecipeImage.Close destroys it the field compares equal to null again, so the
    /// next call builds a new view.
    /// </summary>
    public void ShowRecipe()
    {
        if(recipeObject == null)
        {
            recipeObject = Instantiate(recipePrefab);
            recipeObject.GetComponent<RecipeImage>().SetRecipe(currRecipe);
            recipeObject.GetComponent<RectTransform>().SetParent(GetComponentInParent<Canvas>().GetComponent<RectTransform>(), false);

            if (SingletonMonoBehaviour<InputManager>.shared() != null && SingletonMonoBehaviour<InputManager>.shared().isOnConsole)
            {
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(recipeObject);
            }
        }

    }

}
