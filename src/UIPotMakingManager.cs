/*
 * Runs the potion-crafting menu, where each craftable potion is a mini-game. InitShop clears the
 * left panel, builds one tappable slot per mini-game of the given potion maker and blanks the
 * detail panels. UpdateInformation then fills in the crafted item, its required items with
 * owned/needed counts, and three possible rewards. The mini-game stored in the MiniGameSupplier by
 * ShowCraftButton is what DisplayRequiredItems, Craft and BuyRecipe read. Owning the recipe shows
 * a crafting-instruction button, and not owning it shows a purchase button. Sprites load through
 * coroutines whose callbacks first check that the target Image still exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alriria.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Implements IUIManager so each slot's touch handler can be handed this manager through
/// SetUIManager.
/// </summary>
public class UIPotMakingManager : BaseUIMenuManager, IUIManager
{
	public Transform transInventorySlots;

	public GameObject btnCraftGO;

	public GameObject centralPanelGO;

	public GameObject rightPanelGO;

	/// <summary>
	/// Holds one entry per mini-game, in the same order as the potion maker's list. Entries stay
	/// null where the list held null. SelectHPPotion reads index 0.
	/// </summary>
	private UISlotInventory[] uiMiniGameSlotInventory;

	public GameObject[] possibleRewardsGO;

	public GameObject potTypeToCraftGO;

	public GameObject[] requiredItemGO;

	public GameObject recipePurchaseBtnGO;

	public GameObject craftingInstructionBtnGO;

	public GameObject popupGO;

	public GameObject recipePurchaseGO;

	public Image recipeIcon;

	public TextMeshProUGUI recipeName;

	public TextMeshProUGUI recipeBuyPriceGraphite;

	public TextMeshProUGUI recipeBuyPriceBuckyballs;

	public TextMeshProUGUI recipeBuyPriceDiamond;

	/// <summary>
	/// Hidden in the Inspector, so it must be assigned in code before BuyRecipe runs, which
	/// overwrites its item and amount on each purchase.
	/// </summary>
	[HideInInspector]
	public ItemSupplier itemSupplier;

	public Button recipeConfirmBuyBtn;

	public GameObject recipeViewGO;

	public Image recipeInstSprite;

	public GameObject mismatchPopup;

	public GameObject tutorialFrame;

	/// <summary>
	/// Comes from the same GameObject in Awake and holds the currently selected mini-game.
	/// </summary>
	private MiniGameSupplier minigameSupplier;

	private void Awake()
	{
		minigameSupplier = GetComponent<MiniGameSupplier>();
	}

	/// <summary>
	/// Plays the open sound, pauses mob patrols until OnDisable resumes them, triggers the crafting
	/// tutorial and registers this menu as the active window. Each singleton is null-checked, so a
	/// missing one only skips its step.
	/// </summary>
	private void OnEnable()
	{
		AudioClip audioClip = Resources.Load<AudioClip>("SFX/UI/SE66_UI_Menu&Popup_Opened");
		if (SingletonMonoBehaviour<AudioController>.shared() != null)
		{
			SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(audioClip, Vector3.zero);
		}
		if (SingletonMonoBehaviour<MobsManager>.shared())
		{
			SingletonMonoBehaviour<MobsManager>.shared().PauseAllPatrol();
		}
		if (SingletonMonoBehaviour<TutorialController>.shared() != null)
		{
			SingletonMonoBehaviour<TutorialController>.shared().TriggerTutorial(TutorialType.Tutorial_PotionCrafting);
		}
		if (SingletonMonoBehaviour<UIGeneralManager>.shared() != null)
		{
			SingletonMonoBehaviour<UIGeneralManager>.shared().activeWindow = this;
		}
	}

	private void OnDisable()
	{
		if (SingletonMonoBehaviour<MobsManager>.shared())
		{
			SingletonMonoBehaviour<MobsManager>.shared().ContinueAllPatrol();
		}
	}

	/// <summary>
	/// Old slots are destroyed before new ones are built, and the detail panel is cleared last, so
	/// no selection survives a re-init.
	/// </summary>
	public void InitShop(SOPotionMaker thePotMaker)
	{
		DepopulateItemsInLeftPanel();
		PopulateInventory<UIMiniGameTapHandler>(thePotMaker.miniGameList, ref uiMiniGameSlotInventory);
		Singleton<GameManager>.shared().SetMinigameRewards(thePotMaker);
		ClearDetail();
	}

	/// <summary>
	/// Sizes the slot container for two slots per row. Example: 5 mini-games, cellSize.y 200 and
	/// spacing.y 20 give rowHeight 220 and ceil(2.5) = 3 rows, so 660 pixels, which is raised to
	/// the 970 minimum. The returned array mirrors the input, with nulls where entries were
	/// skipped.
	/// </summary>
	private SOMiniGame[] PopulateInventory<T>(List<SOMiniGame> miniGameItems, ref UISlotInventory[] invSlot) where T : MonoBehaviour
	{
		RectTransform slotsRect = transInventorySlots.GetComponent<RectTransform>();
		GridLayoutGroup grid = transInventorySlots.GetComponent<GridLayoutGroup>();
		Rect rect = slotsRect.rect;
		// The int cast truncates any fractional cell size.
		int rowHeight = (int)(grid.cellSize.y + grid.spacing.y);
		int contentHeight = rowHeight * Mathf.CeilToInt(miniGameItems.Count / 2f);
		slotsRect.sizeDelta = new Vector2(rect.width, Mathf.Max(contentHeight, 970));
		slotsRect.anchoredPosition = Vector2.zero;
		invSlot = new UISlotInventory[miniGameItems.Count];
		SOMiniGame[] miniGames = new SOMiniGame[miniGameItems.Count];
		for (int i = 0; i < miniGameItems.Count; i++)
		{
			if (miniGameItems[i] == null)
			{
				continue;
			}
			GameObject slot = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Generic/SlotInventory")) as GameObject;
			// The D2 format pads the index, so i = 3 gives "InvSlot03".
			slot.name = "InvSlot" + i.ToString("D2");
			slot.transform.SetParent(transInventorySlots);
			RectTransform slotRect = slot.GetComponent<RectTransform>();
			// SetParent keeps world position by default, so the local position and scale are reset
			// to fit the slot in the grid.
			slotRect.anchoredPosition = Vector3.zero;
			slotRect.localScale = Vector3.one;
			invSlot[i] = slot.GetComponent<UISlotInventory>();
			miniGames[i] = miniGameItems[i];
			CreateItemButton<T>(invSlot[i], miniGameItems[i], 1);
		}
		return miniGames;
	}

	/// <summary>
	/// Builds a clickable button inside the slot, with Background, ItemPic and Frame children added
	/// in that order so the frame draws on top. T must implement IUITouchHandler, or the `as` cast
	/// gives null and SetSO throws.
	/// </summary>
	private void CreateItemButton<T>(UISlotInventory uiInvSlot, SOMiniGame soMiniGame, int quantity) where T : MonoBehaviour
	{
		GameObject itemButton = new GameObject(soMiniGame.GetMiniGameName());
		itemButton.transform.SetParent(uiInvSlot.ItemTransform);
		RectTransform itemButtonRect = itemButton.AddComponent<RectTransform>();
		itemButtonRect.localPosition = Vector3.zero;
		itemButtonRect.localScale = Vector3.one;
		itemButton.AddComponent<CanvasGroup>();
		Image image = itemButton.AddComponent<Image>();
		// A fully transparent Image still receives raycasts, which lets the Button register taps
		// without showing anything.
		image.color = new Vector4(1f, 1f, 1f, 0f);
		IUITouchHandler itmBtnUITouchHandler = itemButton.AddComponent<T>() as IUITouchHandler;
		itmBtnUITouchHandler.SetSO(soMiniGame);
		itmBtnUITouchHandler.SetUIManager(this);
		Button button = itemButton.AddComponent<Button>();
		button.onClick.AddListener(() =>
		{
			itmBtnUITouchHandler.RespondToClick();
		});
		// The quantity is stored and written, but its text is hidden right after.
		uiInvSlot.StackedQuantity = quantity;
		uiInvSlot.TxtStackedQty.text = uiInvSlot.StackedQuantity.ToString();
		uiInvSlot.GetComponentInChildren<ToolTip>().toolTipText = soMiniGame.GetMiniGameName();
		uiInvSlot.TxtStackedQty.enabled = false;
		GameObject background = new GameObject("Background");
		background.layer = LayerMask.NameToLayer("UI");
		background.transform.SetParent(itemButton.transform);
		RectTransform backgroundRect = background.AddComponent<RectTransform>();
		backgroundRect.sizeDelta = new Vector2(160f, 160f);
		backgroundRect.localPosition = Vector3.zero;
		backgroundRect.localScale = Vector3.one;
		Image bgImage = background.AddComponent<Image>();
		bgImage.color = Vector4.zero;
		// The slot icon comes from the first reward's item, so a mini-game with no rewards throws
		// here.
		SOItem item = soMiniGame.rewards[0].item;
		// Images start at zero alpha and only appear once their sprite arrives. The null checks
		// skip callbacks whose Image was destroyed during the load.
		StartCoroutine(item.LoadAsyncItemBG(delegate(Sprite bgSprite)
		{
			if (bgImage)
			{
				bgImage.sprite = bgSprite;
				bgImage.color = Vector4.one;
			}
		}));
		GameObject itemPicture = new GameObject("ItemPic");
		itemPicture.layer = LayerMask.NameToLayer("UI");
		itemPicture.transform.SetParent(itemButton.transform);
		RectTransform itemPicRect = itemPicture.AddComponent<RectTransform>();
		itemPicRect.sizeDelta = new Vector2(140f, 140f);
		itemPicRect.localPosition = Vector3.zero;
		itemPicRect.localScale = Vector3.one;
		Image itemPicImage = itemPicture.AddComponent<Image>();
		itemPicImage.color = Vector4.zero;
		StartCoroutine(item.LoadAsyncItemSpriteFull(delegate(Sprite itemSprite)
		{
			if (itemPicImage)
			{
				itemPicImage.sprite = itemSprite;
				itemPicImage.color = Vector4.one;
			}
		}));
		GameObject frame = new GameObject("Frame");
		frame.layer = LayerMask.NameToLayer("UI");
		frame.transform.SetParent(itemButton.transform);
		RectTransform frameRect = frame.AddComponent<RectTransform>();
		frameRect.sizeDelta = new Vector2(160f, 160f);
		frameRect.localPosition = Vector3.zero;
		frameRect.localScale = Vector3.one;
		Image frameImage = frame.AddComponent<Image>();
		frameImage.color = Vector4.zero;
		StartCoroutine(item.LoadAsyncItemFrame(delegate(Sprite frameSprite)
		{
			if (frameImage)
			{
				frameImage.sprite = frameSprite;
				frameImage.color = Vector4.one;
			}
		}));
	}

	/// <summary>
	/// Stores the selection that Craft, BuyRecipe and DisplayRequiredItems read.
	/// </summary>
	public void ShowCraftButton(bool showButton, SOMiniGame soMiniGameItem)
	{
		btnCraftGO.SetActive(showButton);
		minigameSupplier.minigame = soMiniGameItem;
	}

	/// <summary>
	/// Requires children named Background, ItemPic and Frame, while the name and description texts
	/// are optional. Everything is blanked first, so a null item clears the display. A greyed-out
	/// item is tinted at half brightness with full alpha.
	/// </summary>
	private void DisplayItem(GameObject itemDisplayGO, SOItem soItem, bool isGreyedOut = false)
	{
		Image bgImage = itemDisplayGO.transform.FindChild("Background").GetComponent<Image>();
		Image itemPic = itemDisplayGO.transform.FindChild("ItemPic").GetComponent<Image>();
		Image frame = itemDisplayGO.transform.FindChild("Frame").GetComponent<Image>();
		Transform nameTransform = itemDisplayGO.transform.FindChild("Item Name");
		TextMeshProUGUI nameText = null;
		if (nameTransform)
		{
			nameText = nameTransform.GetComponent<TextMeshProUGUI>();
		}
		Transform descriptionTransform = itemDisplayGO.transform.FindChild("Item Description");
		TextMeshProUGUI descriptionText = null;
		if (descriptionTransform)
		{
			descriptionText = descriptionTransform.GetComponent<TextMeshProUGUI>();
		}
		bgImage.sprite = null;
		itemPic.sprite = null;
		frame.sprite = null;
		if (nameText)
		{
			nameText.text = string.Empty;
		}
		if (descriptionText)
		{
			descriptionText.text = string.Empty;
		}
        bgImage.color = Vector4.zero;
        itemPic.color = Vector4.zero;
		frame.color = Vector4.zero;
		if (soItem)
		{
			Vector4 greyedOutColor = new Vector4(0.5f, 0.5f, 0.5f, 1f);
			StartCoroutine(soItem.LoadAsyncItemBG(delegate(Sprite bgSprite)
			{
				if (bgImage)
				{
					bgImage.sprite = bgSprite;
					bgImage.color = (isGreyedOut ? greyedOutColor : Vector4.one);
				}
			}));
			StartCoroutine(soItem.LoadAsyncItemSpriteFull(delegate(Sprite itemSprite)
			{
				if (itemPic)
				{
					itemPic.sprite = itemSprite;
					itemPic.color = (isGreyedOut ? greyedOutColor : Vector4.one);
				}
			}));
			StartCoroutine(soItem.LoadAsyncItemFrame(delegate(Sprite frameSprite)
			{
				if (frame)
				{
					frame.sprite = frameSprite;
					frame.color = (isGreyedOut ? greyedOutColor : Vector4.one);
				}
			}));
			if (nameText)
			{
				nameText.text = soItem.GetItemName();
			}
			if (descriptionText)
			{
				descriptionText.text = soItem.GetItemDescription();
			}
		}
	}

	/// <summary>
	/// StopAllCoroutines cancels every coroutine this component started, including pending sprite
	/// loads from a previous selection, so late callbacks cannot overwrite the new details.
	/// </summary>
	public void UpdateInformation(MonoBehaviour touchHandler, SOMiniGame tappedMiniGameSO)
	{
		StopAllCoroutines();
		DisplayCraftedItem(tappedMiniGameSO.rewards[0].item);
		TextMeshProUGUI craftName = potTypeToCraftGO.transform.FindChild("Item Name").GetComponent<TextMeshProUGUI>();
		craftName.text = tappedMiniGameSO.GetMiniGameName();
		DisplayRequiredItems(tappedMiniGameSO.requirement);
		DisplayPossibleRewards(tappedMiniGameSO.rewards);
	}

	private void DisplayCraftedItem(SOItem craftedItemSO)
	{
		DisplayItem(potTypeToCraftGO, craftedItemSO);
	}

	/// <summary>
	/// Assumes requiredItemGO has at least 10 entries and possibleRewardsGO at least 3.
	/// </summary>
	private void ClearDetail()
	{
		btnCraftGO.SetActive(false);
		recipePurchaseBtnGO.SetActive(false);
		DisplayItem(potTypeToCraftGO, null);
		for (int i = 0; i < 10; i++)
		{
			DisplayItem(requiredItemGO[i], null);
		}
		for (int j = 0; j < 3; j++)
		{
			DisplayItem(possibleRewardsGO[j], null);
		}
	}

	/// <summary>
	/// Fills all 10 required-item displays, and indexes past the requirement list clear their
	/// display. Example: a need of 3 with 1 owned greys the item out and appends "\n1/3" to its
	/// name. The recipe buttons then follow the mini-game in minigameSupplier, not the one passed
	/// to UpdateInformation.
	/// </summary>
	private void DisplayRequiredItems(CraftingRequirement craftReq)
	{
		List<ItemWithAmount> items = craftReq.items;
		for (int i = 0; i < 10; i++)
		{
			SOItem item = ((i >= items.Count) ? null : items[i].item);
			DisplayItem(requiredItemGO[i], item);
			if (item == null)
			{
				continue;
			}
			int itemQty = Singleton<InventoryController>.shared().GetItemQty(item);
			int qty = items[i].qty;
			bool greyOut = itemQty < qty;
			// The second call re-renders with the grey flag, and both calls start their own sprite
			// loads.
			DisplayItem(requiredItemGO[i], item, greyOut);
			TextMeshProUGUI itemName = requiredItemGO[i].transform.FindChild("Item Name").GetComponent<TextMeshProUGUI>();
			// Works because DisplayItem sets the name text synchronously, before this append.
			itemName.text = itemName.text + "\n" + itemQty + "/" + qty;
		}
		SOMiniGame miniGame = minigameSupplier.minigame;
		if (miniGame == null)
		{
			Debug.LogWarning("No recipe selected.");
			return;
		}
		recipePurchaseBtnGO.SetActive(false);
		craftingInstructionBtnGO.SetActive(false);
		if (Singleton<InventoryController>.shared().GetItemQty(miniGame.recipe) > 0)
		{
			craftingInstructionBtnGO.SetActive(true);
			// Clearing listeners first stops them from piling up across selections, which would
			// otherwise open the popup once per stacked listener.
			craftingInstructionBtnGO.GetComponent<Button>().onClick.RemoveAllListeners();
			// The closure captures the local miniGame, so a later selection does not change what
			// this listener opens.
			craftingInstructionBtnGO.GetComponent<Button>().onClick.AddListener(delegate
			{
				ShowCraftingInstruction(miniGame.recipe);
			});
		}
		else
		{
			recipePurchaseBtnGO.SetActive(true);
			recipePurchaseBtnGO.GetComponent<Button>().onClick.RemoveAllListeners();
			recipePurchaseBtnGO.GetComponent<Button>().onClick.AddListener(delegate
			{
				ShowRecipePurchaseWindow(miniGame.recipe);
			});
		}
	}

	/// <summary>
	/// Opens the shared popup in recipe-view mode and reveals the instruction sprite once it loads.
	/// </summary>
	public void ShowCraftingInstruction(RecipeItem recipeItem)
	{
		popupGO.SetActive(true);
		recipePurchaseGO.SetActive(false);
		recipeViewGO.SetActive(true);
		recipeInstSprite.color = Vector4.zero;
		StartCoroutine(recipeItem.LoadAsyncInstructionSprite(delegate(Sprite loadedInstructionSprite)
		{
			if (recipeInstSprite)
			{
				recipeInstSprite.sprite = loadedInstructionSprite;
				recipeInstSprite.color = Vector4.one;
			}
		}));
	}

	/// <summary>
	/// Opens the shared popup in purchase mode. The D2 format pads prices, so 5 shows as "05" and
	/// 120 stays "120". The confirm button is enabled only when the player's currency compares at
	/// or above the buy price.
	/// </summary>
	public void ShowRecipePurchaseWindow(RecipeItem recipeItem)
	{
		popupGO.SetActive(true);
		recipePurchaseGO.SetActive(true);
		recipeViewGO.SetActive(false);
		recipeIcon.color = Vector4.zero;
		StartCoroutine(recipeItem.LoadAsyncItemSpriteThumbnail(delegate(Sprite loadedRecipeIcon)
		{
			if (recipeIcon)
			{
				recipeIcon.sprite = loadedRecipeIcon;
				recipeIcon.color = Vector4.one;
			}
		}));
		recipeName.text = recipeItem.GetItemName();
		Currency buyPrice = recipeItem.itemPrice.buyPrice;
		recipeBuyPriceGraphite.text = buyPrice.graphite.ToString("D2");
		recipeBuyPriceBuckyballs.text = buyPrice.buckyballs.ToString("D2");
		recipeBuyPriceDiamond.text = buyPrice.diamonds.ToString("D2");
		recipeConfirmBuyBtn.interactable = Singleton<CurrencyController>.shared().PlayerCurrency >= recipeItem.itemPrice.buyPrice;
	}

	/// <summary>
	/// Reads exactly three rewards, so a list with fewer throws.
	/// </summary>
	private void DisplayPossibleRewards(List<ItemWithAmount> possibleReward)
	{
		for (int i = 0; i < 3; i++)
		{
			DisplayItem(possibleRewardsGO[i], possibleReward[i].item);
		}
	}

	/// <summary>
	/// A false result from Make shows the mismatch popup, and a true result leaves the UI
	/// unchanged.
	/// </summary>
	public void Craft()
	{
		if (!minigameSupplier.Make())
		{
			mismatchPopup.SetActive(true);
		}
	}

	/// <summary>
	/// Buys one copy of the selected mini-game's recipe. On success it closes the popup and swaps
	/// the purchase button for the instruction button, the same way DisplayRequiredItems does for
	/// an owned recipe.
	/// </summary>
	public void BuyRecipe()
	{
		SOMiniGame miniGame = minigameSupplier.minigame;
		if (miniGame == null)
		{
			Debug.LogWarning("No recipe selected.");
			return;
		}
		itemSupplier.item = miniGame.recipe;
		itemSupplier.amount = 1;
		if (itemSupplier.BuyItem())
		{
			AudioClip audioClip = Resources.Load<AudioClip>("SFX/UI/SE75_UI_Coins_Clinking");
			if (SingletonMonoBehaviour<AudioController>.shared() != null)
			{
				SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(audioClip, Vector3.zero);
			}
			popupGO.SetActive(false);
			recipePurchaseGO.SetActive(false);
			recipePurchaseBtnGO.SetActive(false);
			craftingInstructionBtnGO.SetActive(true);
			craftingInstructionBtnGO.GetComponent<Button>().onClick.RemoveAllListeners();
			craftingInstructionBtnGO.GetComponent<Button>().onClick.AddListener(delegate
			{
				ShowCraftingInstruction(miniGame.recipe);
			});
		}
		else
		{
			Debug.LogError("Buying fail.");
		}
	}

	private void DepopulateItemsInLeftPanel()
	{
		// Iterates backwards over the children. Destroy is deferred to the end of the frame, so
		// the children still exist while new slots are added.
		for (int i = transInventorySlots.childCount - 1; i >= 0; i--)
		{
			UnityEngine.Object.Destroy(transInventorySlots.GetChild(i).gameObject);
		}
	}

	public void ExitPotionMaking()
	{
		AudioClip audioClip = Resources.Load<AudioClip>("SFX/UI/SE67_UI_Menu&Popup_Close");
		if (SingletonMonoBehaviour<AudioController>.shared() != null)
		{
			SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(audioClip, Vector3.zero);
		}
		if (Singleton<MiscGameDataManager>.shared() != null)
		{
			Singleton<MiscGameDataManager>.shared().SetCurrentMenuWindow(UIMenuWindowType.None, null);
		}
		// Deactivating the parent disables this component as well, which runs OnDisable and
		// resumes mob patrols.
		base.transform.parent.gameObject.SetActive(false);
	}

	public void TutorialButtonOnClick()
	{
		tutorialFrame.GetComponent<TutorialMenuController>().StartTutorial();
	}

	/// <summary>
	/// Assumes slot 0 exists and holds a UIMiniGameTapHandler, as CreateItemButton adds when
	/// InitShop runs.
	/// </summary>
	public void SelectHPPotion()
	{
		uiMiniGameSlotInventory[0].item.GetComponent<UIMiniGameTapHandler>().RespondToClick();
	}

	public void SelectCraft()
	{
		Craft();
	}

	/// <summary>
	/// Closes one layer per press, in this order: a forced close, then the purchase popup, then the
	/// recipe view, then an active tutorial, then the menu itself. Returns true only when the menu
	/// was closed.
	/// </summary>
	public override bool AndroidBackOnClick(bool forceClose = false)
	{
		base.AndroidBackOnClick(forceClose);
		if (forceClose)
		{
			ExitPotionMaking();
			return true;
		}
		if (recipePurchaseGO.activeSelf)
		{
			popupGO.SetActive(false);
			recipePurchaseGO.SetActive(false);
			return false;
		}
		if (recipeViewGO.activeSelf)
		{
			popupGO.SetActive(false);
			recipeViewGO.SetActive(false);
			return false;
		}
		if (tutorialFrame.GetComponent<TutorialMenuController>().IsOnTutorial())
		{
			tutorialFrame.GetComponent<TutorialMenuController>().EndTutorial();
			return false;
		}
		ExitPotionMaking();
		return true;
	}
}
