/*
 * Drives the potion crafting menu. Each tab maps to a potion mini-game: OnTabClicked finds that
 * game in potionMaker's list, fills the container with its requirement rows and the reward panel
 * with its reward rows, then refreshes the status. Buying goes through one payment popup. BuyItem
 * (with a quantity stepper) or BuyRecipeItem (plain confirm) stores selectedItem, and
 * HandleOnConfirmed passes it with the chosen quantity to the ItemSupplier and refreshes every
 * row. The craft button is enabled only when every requirement row reports IsAdequate. On a
 * successful Make it loads that potion's first scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Alriria.Core;
using Alriria.Core.Data;

public class MenuCraftingHandler : BaseMenuHandler {

	public SOPotionMaker potionMaker;
	public GameObject tabController;
	public GameObject rewardStatus;
	public GameObject popUpPrefab;
	public GameObject rewardPanel;
	public GameObject rewardPrefab;
	public GameObject recipeButton;
	public GameObject craftButton;

	private List<InventoryItemType> tabCategory;
	/// <summary>
	/// Holds the open payment popup; while it is set, BuyItem and BuyRecipeItem do nothing.
	/// </summary>
	private GameObject popUpPaymentPanel;
	private MiniGameType currentMiniGameType;
	/// <summary>
	/// The item from the last buy request; HandleOnConfirmed reads it when the popup is confirmed.
	/// </summary>
	private SOItem selectedItem;
	private ItemSupplier itemSupplier;
	private MiniGameSupplier minigameSupplier;

	// Use this for initialization
	void Start () {
		infoObject = null;
		popUpPaymentPanel = null;
		itemSupplier = GetComponent<ItemSupplier>();
		minigameSupplier = GetComponent<MiniGameSupplier>();
		// Handlers are attached before ToogleTab(0), so a tab event raised by that call reaches
		// OnTabClicked and fills the first tab.
		tabController.GetComponent<TabController>().OnTabClicked += new TabController.TabControllerDelegate(OnTabClicked);
		tabController.GetComponent<TabController>().ToogleTab(0);

		recipeButton.GetComponent<RecipeViewer>().OnBuyButtonClick += new RecipeViewer.RecipeViewerDelegate(HandleOnBuyButtonClick);
		recipeButton.GetComponent<RecipeViewer>().OnViewButtonClick += HandleOnViewButtonClick;

		craftButton.GetComponent<Button>().onClick.AddListener(CraftPotion);
	}

	private void HandleOnViewButtonClick (GameObject sender) {
			recipeButton.GetComponent<RecipeViewer>().ShowRecipe();
	}

	private void HandleOnBuyButtonClick (GameObject sender) {
		BuyRecipeItem(recipeButton.GetComponent<RecipeViewer>().CurrRecipe);
	}

	private void OnTabClicked (int idx){

		// An index outside 0 to 4 leaves the type as None.
		currentMiniGameType = MiniGameType.None;

		switch (idx){
			case 0 : currentMiniGameType = MiniGameType.HPPotion; 		break;
			case 1 : currentMiniGameType = MiniGameType.DamagePotion; 	break;
			case 2 : currentMiniGameType = MiniGameType.AccuracyPotion; break;
			case 3 : currentMiniGameType = MiniGameType.DefensePotion; 	break;
			case 4 : currentMiniGameType = MiniGameType.SpeedPotion; 	break;
		}

		List<InventoryItem> items = GetMiniGameItemRequirement(currentMiniGameType);
		GameObject[] contents = LoadRequirementItem(items);
		container.GetComponent<ContainerViewer>().ClearContent();
		container.GetComponent<ContainerViewer>().AddContent(contents);
		container.GetComponent<ContainerViewer>().UpdateContainerSize();

		List<InventoryItem> itemRewards = GetMiniGameItemRewards(currentMiniGameType);
		GameObject[] contentsReward = LoadItemRewards(itemRewards);
		rewardPanel.GetComponent<RewardContainerViewer>().ClearContent();
		rewardPanel.GetComponent<RewardContainerViewer>().AddContent(contentsReward);

		recipeButton.GetComponent<RecipeViewer>().SetMiniGameType(currentMiniGameType);

		// Runs after the rows are rebuilt, so the craft button state comes from the new
		// requirement rows.
		RefreshObjectStatus();
	}

	/// <summary>
	/// Returns the first mini-game with a matching type, or null if none matches. CraftPotion
	/// passes the result straight to the supplier.
	/// </summary>
	private SOMiniGame GetMiniGame (MiniGameType type){
		foreach(SOMiniGame obj in potionMaker.miniGameList){
			if (obj.miniGameType == type){
				return obj;
			}
		}
		return null;
	}

	private GameObject[] LoadItemRewards (List<InventoryItem> invItem){
		List<GameObject> result = new List<GameObject>();
		foreach (InventoryItem inv in invItem){
				// Reward rows are plain instances with their own hold handler instead of the base
				// wiring, so a hold on one reads a RewardContentViewer.
				GameObject contentobj = Instantiate(rewardPrefab);
				contentobj.GetComponent<ContentViewer>().OnHold += HandleRewardOnHold;
				contentobj.GetComponent<RewardContentViewer>().SetItem(inv);
				result.Add(contentobj);
		}
		return result.ToArray();
	}

	private List<InventoryItem> GetMiniGameItemRewards (MiniGameType type) {
		List<InventoryItem> result = new List<InventoryItem>();
		foreach(SOMiniGame obj in potionMaker.miniGameList){
			if (obj.miniGameType == type){
				// Each ItemWithAmount becomes an InventoryItem. Only the first matching mini-game
				// is used, because the break stops the search.
				foreach (ItemWithAmount i in obj.rewards){
					result.Add(new InventoryItem(i));
				}
				break;
			}
		}
		return result;
	}

	private List<InventoryItem> GetMiniGameItemRequirement (MiniGameType type) {
		List<InventoryItem> result = new List<InventoryItem>();
		foreach(SOMiniGame obj in potionMaker.miniGameList){
			if (obj.miniGameType == type){
				// The same search as for rewards, but over the requirement's items.
				foreach (ItemWithAmount i in obj.requirement.items){
					result.Add(new InventoryItem(i));
				}
				break;
			}
		}
		return result;
	
	}

	private GameObject[] LoadRequirementItem (List<InventoryItem> invItem){
		List<GameObject> result = new List<GameObject>();
		foreach (InventoryItem inv in invItem){
			// These rows carry a CraftContentViewer, which HandleOnHold,
			// HandleOnContentButtonClick, RefreshAllItems and AllItemIsAdequate all read from the
			// container rows.
			GameObject contentobj = CreateContentObjectWithButtonHandler(contentPrefab);
			contentobj.GetComponent<CraftContentViewer>().SetItem(inv);
			result.Add(contentobj);
		}
		return result.ToArray();
	}

	/// <summary>
	/// Collects distinct categories in the order first seen; for items of categories A, B, A it
	/// returns A, B.
	/// </summary>
	private List<InventoryItemType> SplitItemCategories (List<SOItem> items){
		List<InventoryItemType> result = new List<InventoryItemType>();
		foreach (SOItem item in items){
			if (!result.Contains(item.itemCategory)){
				result.Add(item.itemCategory);
			}
		}
		return result;
	}

	/// <summary>
	/// Hold handler for reward rows. Like HandleOnHold it opens at most one info panel, but it
	/// reads the item from a RewardContentViewer.
	/// </summary>
	protected void HandleRewardOnHold (GameObject sender) {
		if (infoObject == null){
			infoObject = CreateInfoPanelShowBasedOnSenderPosition(contentInfoPrefab, sender);
			infoObject.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(),false);
			infoObject.GetComponent<ItemInfoPanel>().SetItem(sender.GetComponent<RewardContentViewer>().item.SOItem);
		}
	}

	protected override void HandleOnHold (GameObject sender) {
		if (infoObject == null){
			infoObject = CreateInfoPanelShowBasedOnSenderPosition(contentInfoPrefab, sender);
			infoObject.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(),false);
			infoObject.GetComponent<ItemInfoPanel>().SetItem(sender.GetComponent<CraftContentViewer>().item.SOItem);
		}
	}

	protected override void HandleOnContentButtonClick (GameObject sender, ItemButtonType buttonType) {
		switch (buttonType){
			// Buy only opens the quantity popup; the purchase itself happens later in
			// HandleOnConfirmed.
			case ItemButtonType.Buy :
				BuyItem(sender.GetComponent<CraftContentViewer>().item.SOItem);
				break;

			case ItemButtonType.Get :
				// Get expects the row's item to be an ApparatusItem; its tracing object is stored
				// under "lineTracedObject" before the tracing level loads.
				GameObject obj = (sender.GetComponent<CraftContentViewer>().item.SOItem as ApparatusItem).tracingObject;
				
				DataManager.defaultManager.setObject("lineTracedObject", obj);
				SingletonMonoBehaviour<SceneController>.shared().LoadLevel("TRC - 2 - Tracing");
				break;
		}
		// The clicked row refreshes after any button type, including types with no case.
		sender.GetComponent<CraftContentViewer>().Refresh();
	}

	protected override void HandleOnClick (GameObject sender ,bool isSelected) {
	}

	private void BuyItem (SOItem item) {
		if (popUpPaymentPanel == null){
			string detailText = "How much item that you want buy?";
			popUpPaymentPanel = Instantiate(popUpPrefab);
			popUpPaymentPanel.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(),false);
			popUpPaymentPanel.GetComponent<PopupPaymentHandler>().OnConfirmed += new PopupPaymentHandler.PopupPaymentHandlerDelegate(HandleOnConfirmed);
			popUpPaymentPanel.GetComponent<PopupPaymentHandler>().SetPrice(item.itemPrice.buyPrice);
			popUpPaymentPanel.GetComponent<PopupPaymentHandler>().SetDetailText(detailText);
			popUpPaymentPanel.GetComponent<PopupPaymentHandler>().SetButtonType(ItemButtonType.Buy);
			popUpPaymentPanel.GetComponent<PopupPaymentHandler>().ShowNumberStepper(true);
			// The popup is given the quantity of this item the inventory already holds.
			popUpPaymentPanel.GetComponent<PopupPaymentHandler>().SetOwnedValue(Singleton<InventoryController>.shared().GetItemQty(item));

			selectedItem = item;
		}
	}

	private void BuyRecipeItem (SOItem item) {
		if (popUpPaymentPanel == null){
			string detailText = "Are you sure want to buy this item";
			popUpPaymentPanel = Instantiate(popUpPrefab);
			popUpPaymentPanel.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(),false);
			popUpPaymentPanel.GetComponent<PopupPaymentHandler>().OnConfirmed += new PopupPaymentHandler.PopupPaymentHandlerDelegate(HandleOnConfirmed);
			popUpPaymentPanel.GetComponent<PopupPaymentHandler>().SetPrice(item.itemPrice.buyPrice);
			popUpPaymentPanel.GetComponent<PopupPaymentHandler>().SetDetailText(detailText);
			popUpPaymentPanel.GetComponent<PopupPaymentHandler>().SetButtonType(ItemButtonType.Buy);
			// Recipe purchases have no stepper.
			popUpPaymentPanel.GetComponent<PopupPaymentHandler>().ShowNumberStepper(false);
			selectedItem = item;
		}
	}

	private void HandleOnConfirmed (GameObject sender, int itemQuantity) {
		// The popup is destroyed first. The purchase then uses selectedItem from whichever buy
		// call opened the popup.
		sender.GetComponent<PopupPaymentHandler>().Destroy();
		itemSupplier.item = selectedItem;
		itemSupplier.amount = itemQuantity;
		itemSupplier.BuyItem();
		// All rows refresh before RefreshObjectStatus, so IsAdequate is read from updated rows.
		RefreshAllItems();
		RefreshObjectStatus();
	}

	private void RefreshAllItems (){
		foreach (GameObject itemView in container.GetComponent<ContainerViewer>().contents){
			itemView.GetComponent<CraftContentViewer>().Refresh();
		}
	}

	/// <summary>
	/// Clears row selection, updates the recipe view, and enables crafting only when every
	/// requirement is met.
	/// </summary>
	private void RefreshObjectStatus () {
		container.GetComponent<ContainerViewer>().AllTogglesOff();
		recipeButton.GetComponent<RecipeViewer>().UpdateRecipeStatus();
		craftButton.GetComponent<Button>().interactable = AllItemIsAdequate();
	}

	private bool AllItemIsAdequate () {
		// An empty container returns true, which leaves the craft button enabled.
		foreach (GameObject x in container.GetComponent<ContainerViewer>().contents){
			if (!x.GetComponent<CraftContentViewer>().IsAdequate)
				return false;
		}
		return true;
	}

	void CraftPotion () {
		minigameSupplier.minigame = GetMiniGame(currentMiniGameType);
		// Make decides success; when it returns false, no level loads and the menu stays.
		if (minigameSupplier.Make()){
			string sceneToLoad = string.Empty;
			// Each potion type maps to the first scene of its mini-game.
			switch (currentMiniGameType){
				case MiniGameType.AccuracyPotion : sceneToLoad = "ACC - 1 - Distillation"; break;
				case MiniGameType.SpeedPotion : sceneToLoad = "SPD - 1 - Oil Water Separation"; break;
				case MiniGameType.HPPotion : sceneToLoad = "HP - 1 - Berry Crushing"; break;
				case MiniGameType.DamagePotion : sceneToLoad = "DMG - 1 - Fractional Distillation"; break;
				case MiniGameType.DefensePotion : sceneToLoad = "DEF - 1 - Sieving"; break;
			}

			SingletonMonoBehaviour<SceneController>.shared().LoadLevel(sceneToLoad);
		}
	}
}
