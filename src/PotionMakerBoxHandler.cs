/*
 * Runs the potion-making menu: tabs pick a mini-game type, the matching recipe is shown with its
 * requirements and rewards, and the make button triggers the MiniGameSupplier. SetPotionMaker
 * opens the menu, stores the maker whose miniGameList backs PotionList, and loads the current tab.
 * Refresh hands a mini-game to both the detail view and the supplier. It also enables the button
 * from the adequacy that the detail view reports.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PotionMakerBoxHandler : MenuHandlerSingletonMonoBehaviour<PotionMakerBoxHandler> {

    public PotionMakerDetailHandler detailHandler;
    public RecipeHandler recipeHandler;
    public SOPotionMaker potionMaker;
    public Button makeButton;
    public GameObject backButton;
    public PotionMakerToogleUpHandler currentTab;
    public List<PotionMakerToogleUpHandler> Tabs;
    public GameObject shopActorHandler;

    private MiniGameSupplier supplier;

    /// <summary>
    /// Hides the shop actor panel when no actor is given; otherwise shows it with that actor.
    /// </summary>
    public void SetActor(SOActor actor = null)
    {
        if (actor == null)
            shopActorHandler.SetActive (false);
        else {
            shopActorHandler.SetActive (true);
            shopActorHandler.GetComponent<ShopActorHandler> ().SetActor (actor);
        }
    }

    public List<SOMiniGame> PotionList
    {
        get { return potionMaker.miniGameList; }
    }

    public void Awake()
    {
        foreach (var tab in Tabs)
        {
            tab.onToggleClicked += OnToggleCliked;
        }

        this.supplier = GetComponent<MiniGameSupplier>();
        makeButton.onClick.AddListener(Make);
    }

    public void SetPotionMaker(SOPotionMaker potionMaker)
    {
        this.OPEN();
        this.potionMaker = potionMaker;
        currentTab.Toggle.isOn = true;
        // Called directly so the detail loads for the current tab; potionMaker must already be
        // assigned because PotionList reads it.
        OnToggleCliked(currentTab.gameObject);
        if (InputManager.shared().isOnConsole) EventSystem.current.SetSelectedGameObject(backButton);
    }

    private void Make ()
    {
        // Disabled before making, so it stays off unless Refresh finds the requirements still met
        // afterward.
        makeButton.interactable = false;
        supplier.Make ();
        Refresh (supplier.minigame);
    }

    private void Refresh(SOMiniGame minigame)
    {
        var test = detailHandler.SetMiniGameDetail(minigame);
        supplier.minigame = minigame;
        makeButton.interactable = test;
    }

    private void OnToggleCliked(GameObject sender)
    {
        var item = sender.GetComponent<PotionMakerToogleUpHandler>();
        foreach (var potion in PotionList)
        {
            // Only the first mini-game of the tab's type is used; if none matches, the display
            // keeps its previous recipe.
            if (item.miniGameType == potion.miniGameType)
            {
                Refresh(potion);
                recipeHandler.SetMiniGameType(potion.miniGameType);
                break;
            }
        }
    }
}
