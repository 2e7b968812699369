/*
 * Does the same recipe selection and display as RecipeHandler, but exposes the chosen recipe and
 * swaps between a buy button and a view button by affordability. Button clicks are raised as
 * events carrying this GameObject, and listeners decide what happens next.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Alriria.Core;

public class RecipeViewer : MonoBehaviour {

    public GameObject recipePrefab;
    public GameObject buyButton;
    public GameObject viewButton;

    public RecipeItem HPRecipe;
    public RecipeItem DMGRecipe;
    public RecipeItem DEFRecipe;
    public RecipeItem ACCRecipe;
    public RecipeItem SPDRecipe;

    /// <summary>
    /// Each event is raised only when it has subscribers, so with none a click does nothing.
    /// </summary>
    public delegate void RecipeViewerDelegate(GameObject sender);

    public event RecipeViewerDelegate OnBuyButtonClick;
    public event RecipeViewerDelegate OnViewButtonClick;

    private GameObject recipeObject;

    private RecipeItem currRecipe;

    public RecipeItem CurrRecipe
    {
        get{ return currRecipe; }
    }

    /// <summary>
    /// Listeners are attached once here, so both buttons must carry a Button component before
    /// Awake.
    /// </summary>
    public void Awake()
    {
        buyButton.GetComponent<Button>().onClick.AddListener(BuyClick);
        viewButton.GetComponent<Button>().onClick.AddListener(ViewClick);

    }

    void BuyClick()
    {
        if(OnBuyButtonClick != null)
        {
            OnBuyButtonClick(gameObject);
        }

    }

    void ViewClick()
    {
        if(OnViewButtonClick != null)
        {
            OnViewButtonClick(gameObject);
        }
    }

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

        UpdateRecipeStatus();

    }

    /// <summary>
    /// Exactly one button is shown: the view button when one recipe is affordable, the buy button
    /// otherwise. It can be called again to refresh after the inventory changes.
    /// </summary>
    public void UpdateRecipeStatus()
    {
        bool isAffordable = Singleton<InventoryController>.shared().IsAffordable(currRecipe, 1);

        buyButton.SetActive(!isAffordable);
        viewButton.SetActive(isAffordable);
    }

    /// <summary>
    /// As in RecipeHandler, only one view exists at a time, and it shows the recipe from the last
    /// SetMiniGameType call.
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
