/*
 * Runs a shop screen. InitShop clears the left grid and builds one slot per item, each with a
 * transparent button whose T handler is given the item and this manager, and images that load
 * asynchronously. UpdateInformation fills the right pane with type, art, owned count and price.
 * ShowBuyButton stores the chosen item in the shared ItemSupplier, which the confirmation window,
 * quantity slider, tap-and-hold buttons and ConfirmBuy then read and update, so an item must be
 * set there before the confirmation window opens. Back presses close the innermost open layer
 * first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alriria.Core;
using TMPro;

public class UIShopManager : BaseUIMenuManager, IUIManager
{

	#region common variables
	public Transform transInventorySlots;               
	public ItemSupplier itemSupplier;
	public GameObject btnBuyGO;
	public RectTransform panelBackground;

	public GameObject centralPanelGO;
	public GameObject rightPanelGO;
	#endregion
	#region private variables
	UISlotInventory[] uiItemSlotInventory;
	public TextMeshProUGUI playerCurrencyGraphite;
	public TextMeshProUGUI playerCurrencyBuckyballs;
	public TextMeshProUGUI playerCurrencyDiamond;
	public Image itemTypeHeaderIcon;
	public TextMeshProUGUI itemTypeHeaderText;
	public Image itemPic;
	public Image itemBG;
	public Image itemFrame;
	public TextMeshProUGUI textItemName;
	public TextMeshProUGUI textItemDesc;
	public TextMeshProUGUI textPriceGraphite;
	public TextMeshProUGUI textPriceBuckyballs;
	public TextMeshProUGUI textPriceDiamond;

	public Slider buyQtySlider;
	public TextMeshProUGUI textQuantityToBuy;
	public TapAndHoldComponent tapHoldCompDecrease;
	public TapAndHoldComponent tapHoldCompIncrease;

	public GameObject buyConfirmationWindowGO;
	public GameObject buyConfirmationButtonGO;
	public GameObject buyPriceGO;
	public TextMeshProUGUI textBuyConfPriceGraphite;
	public TextMeshProUGUI textBuyConfPriceBuckyballs;
	public TextMeshProUGUI textBuyConfPriceDiamond;

	public Image centerBigSprite;
	public TextMeshProUGUI centerBigName;

	public GameObject tutorialFrame;
	#endregion

	void Start()
	{
		// Each OnHold event moves the slider one step in either direction; the slider's own range
		// keeps the result inside its bounds.
		tapHoldCompDecrease.OnHold += SubtractBuyQuantity;
		tapHoldCompIncrease.OnHold += AddBuyQuantity;
	}

	void OnEnable()
	{
        AudioClip audioClip = Resources.Load<AudioClip>("SFX/UI/SE66_UI_Menu&Popup_Opened");
        if (AudioController.shared() != null)
        {
            AudioController.shared().PlayClipAtPoint(audioClip, Vector3.zero);
        }

        UpdatePlayerCurrency();
		// Passing two nulls blanks the right pane, so every opening starts with no item selected.
		ShowItemInfoOnRightPane(null, null);

		// set as top window
		if (UIGeneralManager.shared() != null)
			UIGeneralManager.shared().activeWindow = this;
	}

    public void InitShop(SOShopItems shopItems)
    {
		// Existing slots are removed first, so a repeated InitShop replaces the grid contents
		// rather than adding to them.
		DepopulateItemsInLeftPanel();

        PopulateInventory<UIItemTapHandler>(shopItems.itemList, ref uiItemSlotInventory);
    }

    void UpdatePlayerCurrency()
    {
        Currency playerCurrency = CurrencyController.shared().PlayerCurrency;
        // The D2 format pads to at least two digits: 5 shows as 05, and 123 stays 123.
        playerCurrencyGraphite.text = playerCurrency.graphite.ToString("D2");
        playerCurrencyBuckyballs.text = playerCurrency.buckyballs.ToString("D2");
        playerCurrencyDiamond.text = playerCurrency.diamonds.ToString("D2");
    }

	void AddBuyQuantity(GameObject sender)
	{
		ChangeBuyQuantityBy(1);
	}

	void SubtractBuyQuantity(GameObject sender)
	{
		ChangeBuyQuantityBy(-1);
	}

	#region common functions

	/// <summary>
	/// Sizes the grid container for two items per row, then builds one slot per non-null entry. A
	/// null entry is skipped and leaves null at its index in both invSlot and the returned array,
	/// which both match the list's length.
	/// </summary>
	SOItem[] PopulateInventory<T>(List<SOItem> shopItems, ref UISlotInventory[] invSlot) where T : MonoBehaviour
	{
		//ACTIVE WINDOW SIZE PROCESSING
		//---------------------------------------------------------------
		//EXPAND AND ADJUST INVENTORY WINDOW ON COICE OF CURRENT ITEM LIST
		RectTransform rt = transInventorySlots.GetComponent<RectTransform>();
		GridLayoutGroup glg = transInventorySlots.GetComponent<GridLayoutGroup>();
		Rect prevRect = rt.rect;
		int cell_size = (int)(glg.cellSize.y+glg.spacing.y);

		// The row pitch is cell height plus spacing, truncated, and rows are items divided by two,
		// rounded up. With 5 items and a 220-pixel pitch that gives 3 rows and 660 pixels, which
		// the Max below raises to 970.
		int req_grid_length   = cell_size*Mathf.CeilToInt(shopItems.Count/2f); //summary initial length of grid in pixels
		int def_height        = 970; //pixel count of view area
		// Width is kept, height never drops below the view area, and the container is moved back
		// to its anchor point.
		rt.sizeDelta          = new Vector2(prevRect.width, Mathf.Max(req_grid_length,def_height));
		rt.anchoredPosition   = Vector2.zero;

		//POPULATE GENERAL ITEMS
		//-----------------------------------------------------
		invSlot            = new UISlotInventory[shopItems.Count];
		// Because invSlot comes by ref, the caller's field now refers to the new array above,
		// discarding the previous one.
		SOItem[] attachedItem = new SOItem[shopItems.Count];
		for (int it = 0; it < shopItems.Count; it++)
		{
			if (shopItems[it] == null)
				continue;

			GameObject newInvSlot = Instantiate(Resources.Load("Prefabs/UI/Generic/SlotInventory")) as GameObject;
			// Names follow the list index (InvSlot00, InvSlot01 and so on), so skipped null
			// entries leave gaps in the numbering.
			newInvSlot.name = "InvSlot" + it.ToString("D2");
			newInvSlot.transform.SetParent(transInventorySlots);

			//Set Proper Position and Size
			//-----------------------------------
			RectTransform transform = newInvSlot.GetComponent<RectTransform>();
			// SetParent above keeps the world transform, so position and scale are reset here to
			// sit at the grid's origin at unit scale.
			transform.anchoredPosition     = Vector3.zero;
			transform.localScale = Vector3.one;

			invSlot[it] = newInvSlot.GetComponent<UISlotInventory>();
			attachedItem[it] = shopItems[it];

			//CREATE AND ATTACH COMPONENT TO ITEM BUTTON
			CreateItemButton<T>(invSlot[it], shopItems[it], 1);
		}

		return attachedItem;
	}

	/// <summary>
	/// Builds the clickable content of one slot. It adds a transparent Image as click target, the
	/// handler T bound to the item and this manager, and a Button that forwards clicks to that
	/// handler. It also adds three child images whose sprites arrive through coroutines started on
	/// this manager.
	/// </summary>
	void CreateItemButton<T>(UISlotInventory uiInvSlot, SOItem soItem, int quantity) where T : MonoBehaviour
	{
		//Invisible Btn-------------------------------------------------------------
		GameObject itemBG = new GameObject(soItem.GetItemName());

		if (uiInvSlot.ItemTransform == null)
		{
		}

		itemBG.transform.SetParent(uiInvSlot.ItemTransform);
		RectTransform rectTransform = itemBG.AddComponent<RectTransform>();
		rectTransform.localPosition = Vector3.zero;
		rectTransform.localScale = Vector3.one;

		//Comp in Bg object to make it clickable
		itemBG.AddComponent<CanvasGroup>();
		Image bgImage  = itemBG.AddComponent<Image>();
		// Zero alpha hides the image while it still acts as the raycast target that lets the
		// Button receive clicks.
		bgImage.color  = new Vector4(1.0f, 1.0f, 1.0f, 0.0f);

		//Add Script to object
		T buttonScript = itemBG.AddComponent<T>() as T;
		// T must implement IUITouchHandler, or this cast gives null and the calls below cannot
		// run.
		IUITouchHandler itmBtnUITouchHandler = buttonScript as IUITouchHandler; // Interface for every item slot inited with T
		itmBtnUITouchHandler.SetSO(soItem);
		itmBtnUITouchHandler.SetUIManager(this);

		//Add Button Script
		Button itembtn = itemBG.AddComponent<Button>();
		itembtn.onClick.AddListener(() =>
		{
			itmBtnUITouchHandler.RespondToClick();
		});

		uiInvSlot.StackedQuantity  = 1;
		uiInvSlot.TxtStackedQty.text = string.Empty;

		// set up tooltip
		uiInvSlot.GetComponentInChildren<ToolTip>().toolTipText = soItem.GetItemName();

		//add Background-----------------------------------------------------------
		{
			GameObject go = new GameObject("Background");
			go.layer = LayerMask.NameToLayer("UI");
			go.transform.SetParent(itemBG.transform);
			RectTransform rtGo = go.AddComponent<RectTransform>();
			rtGo.sizeDelta = new Vector2(160.0f, 160.0f);
			rtGo.localPosition = Vector3.zero;
			rtGo.localScale = Vector3.one;
			Image bgImage2 = go.AddComponent<Image>();
			// Each child image starts fully transparent and turns opaque white only once its
			// sprite has arrived.
			bgImage2.color = Vector4.zero; // initially hide the image

			StartCoroutine(soItem.LoadAsyncItemBG(bgSprite =>
			{
				// Skips the update if the image was destroyed before loading finished, as when
				// InitShop rebuilds the grid in the meantime.
				if (bgImage2)
				{
					bgImage2.sprite = bgSprite;
					bgImage2.color = Vector4.one; // make it visible
				}
			}));
		}

		// add item sprite
		{
			GameObject go = new GameObject("ItemPic");
			go.layer = LayerMask.NameToLayer("UI");
			go.transform.SetParent(itemBG.transform);
			RectTransform rtGo = go.AddComponent<RectTransform>();
			// The 140-pixel art is centred inside the 160-pixel background and frame, leaving a
			// 10-pixel margin on each side.
			rtGo.sizeDelta = new Vector2(140.0f, 140.0f);
			rtGo.localPosition = Vector3.zero;
			rtGo.localScale = Vector3.one;
			Image itemPicImage = go.AddComponent<Image>();
			itemPicImage.color = Vector4.zero; // initially hide the image

			StartCoroutine(soItem.LoadAsyncItemSpriteFull(itemSprite =>
			{
				if (itemPicImage)
				{
					itemPicImage.sprite = itemSprite;
					itemPicImage.color = Vector4.one; // make it visible
				}
			}));
		}

		// add frame
		{
			GameObject go = new GameObject("Frame");
			go.layer = LayerMask.NameToLayer("UI");
			go.transform.SetParent(itemBG.transform);
			RectTransform rtGo = go.AddComponent<RectTransform>();
			rtGo.sizeDelta = new Vector2(160.0f, 160.0f);
			rtGo.localPosition = Vector3.zero;
			rtGo.localScale = Vector3.one;
			Image itemFrame = go.AddComponent<Image>();
			itemFrame.color = Vector4.zero; // initially hide the image

			StartCoroutine(soItem.LoadAsyncItemFrame(frameSprite =>
			{
				if (frameSprite)
				{
					itemFrame.sprite = frameSprite;
					itemFrame.color = Vector4.one; // make it visible
				}
			}));
		}
	}

	#endregion
	#region template child functions

	public void UpdateInformation(MonoBehaviour touchHandler, SOItem tappedSO) {
		ShowItemInfoOnRightPane(touchHandler, tappedSO);
	}

	/// <summary>
	/// Every right-pane field is blanked before the null check, so a missing handler or item leaves
	/// the pane empty instead of still showing the previous selection.
	/// </summary>
	void ShowItemInfoOnRightPane(MonoBehaviour touchHandler, SOItem tappedSO)
	{
		//Set null data in right panel
		itemTypeHeaderIcon.sprite             = null;
		itemTypeHeaderIcon.color              = Vector4.zero;
		itemTypeHeaderText.text               = string.Empty;
		itemPic.sprite                        = null;
		itemPic.color                         = Vector4.zero;
		itemBG.color                          = Vector4.zero;
		itemFrame.color                       = Vector4.zero;
		textItemName.text                     = string.Empty;
		textItemDesc.text                     = string.Empty;
        buyPriceGO.SetActive(false);
        textPriceGraphite.text                = string.Empty;
        textPriceBuckyballs.text              = string.Empty;
        textPriceDiamond.text                 = string.Empty;
        btnBuyGO.SetActive(false);
		centerBigSprite.color                 = Vector4.zero;
		centerBigName.text                    = string.Empty;

		if (touchHandler == null || tappedSO == null)
			return;

		// Types are compared exactly, so a subclass of any listed item type is not matched and
		// falls to the final branch, labelled Book.
		var type = tappedSO.GetType();
		//set type
		if (type == typeof(PotionItem))
		{
			itemTypeHeaderIcon.sprite = Resources.Load<Sprite>("UI/Inventory/Tab_Icon_Potion");
			itemTypeHeaderText.text = "Potion";
		}
		else if (type == typeof(EquipmentItem))
		{
			itemTypeHeaderIcon.sprite = Resources.Load<Sprite>("UI/Inventory/Tab_Icon_Book");
			itemTypeHeaderText.text = "Book";
		}
		else if (type == typeof(OrbItem))
		{
			itemTypeHeaderIcon.sprite = Resources.Load<Sprite>("UI/Inventory/Tab_Icon_Orb");
			itemTypeHeaderText.text = "Orb";
		}
		else if (type == typeof(CardItem))
		{
			itemTypeHeaderIcon.sprite = Resources.Load<Sprite>("UI/Inventory/Tab_Icon_Card");
			itemTypeHeaderText.text = "Card";
		}
		else if (type == typeof(IngredientItem))
		{
			itemTypeHeaderIcon.sprite = Resources.Load<Sprite>("UI/Inventory/Tab_Icon_Ingredient");
			itemTypeHeaderText.text = "Ingredient";
		}
		else if (type == typeof(ApparatusItem))
		{
			itemTypeHeaderIcon.sprite = Resources.Load<Sprite>("UI/Inventory/Tab_Icon_Apparatus");
			itemTypeHeaderText.text = "Apparatus";
		}
		else
		{
			itemTypeHeaderIcon.sprite = Resources.Load<Sprite>("UI/Inventory/Tab_Icon_Book");
			itemTypeHeaderText.text = "Book";
		}
		itemTypeHeaderIcon.color    = Vector4.one;

		//Set content data in right panel
		itemPic.sprite              = tappedSO.GetItemSpriteFull();
		itemPic.color               = Vector4.one;

		itemBG.sprite               = tappedSO.GetItemBG();
        itemBG.color                = Vector4.one;
		itemFrame.color             = Vector4.one;

        int itemQty                 = InventoryController.shared().GetItemQty(tappedSO);
        // The owned count goes on a smaller second line through a TextMeshPro size tag.
        textItemName.text           = tappedSO.GetItemName() + "\n<size=24>Acquired : " + itemQty + "</size>";
		textItemDesc.text           = tappedSO.GetItemDescription();
        buyPriceGO.SetActive(true);

        Currency buyPrice           = tappedSO.itemPrice.buyPrice;
        textPriceGraphite.text      = buyPrice.graphite.ToString("D2");
        textPriceBuckyballs.text    = buyPrice.buckyballs.ToString("D2");
        textPriceDiamond.text       = buyPrice.diamonds.ToString("D2");

        btnBuyGO.SetActive(true);

        //ALIGN DESC/PRICE/BUY BUTTON
		//Update UI
		textItemDesc.ForceMeshUpdate();
		float preferredHeight = textItemDesc.preferredHeight;

		RectTransform rectTransformPrice = textPriceGraphite.transform.parent.GetComponent<RectTransform>();
		// The price row sits 6 pixels below the description's anchored y minus its height. A
		// description at y -300 that is 120 high puts the prices at -426, and the buy button goes
		// 78 lower, at -504.
		rectTransformPrice.anchoredPosition = new Vector2(120, textItemDesc.rectTransform.anchoredPosition.y - preferredHeight - 6);

		RectTransform rectTransformButton = btnBuyGO.GetComponent<RectTransform>();
		rectTransformButton.anchoredPosition = new Vector2(64, rectTransformPrice.anchoredPosition.y - 78);

		panelBackground.anchoredPosition = Vector2.zero;

		// The large centre image stays hidden until its sprite loads, while its name is set
		// immediately.
		StartCoroutine(tappedSO.LoadAsyncItemSpriteFull(itemSpriteFull =>
		{
			if (itemSpriteFull)
			{
				centerBigSprite.sprite = itemSpriteFull;
				centerBigSprite.color = Vector4.one; // make it visible
			}
		}));
		centerBigName.text = tappedSO.GetItemName();
	}

	/// <summary>
	/// Besides toggling the button, a non-null item is stored in itemSupplier with the source
	/// slot's stacked quantity, so sourceSlot must be given whenever soItem is. A null item leaves
	/// the supplier unchanged.
	/// </summary>
	public void ShowBuyButton(bool showButton, SOItem soItem, UISlotInventory sourceSlot)
	{
		btnBuyGO.SetActive(showButton);
		
		if (soItem != null)
		{
			itemSupplier.item = soItem;
			itemSupplier.amount = sourceSlot.StackedQuantity;
		}
	}

	#endregion
	#region buy
	#region right panel

	void DepopulateItemsInLeftPanel()
	{
		for (int i = this.transInventorySlots.childCount - 1; i >= 0; i--)
		{
			GameObject.Destroy(this.transInventorySlots.GetChild(i).gameObject);
		}
	}

	public void ShowBuyConfirmationWindow()
	{
		buyConfirmationWindowGO.SetActive(true);

        //calculate max buyable qty
        int quantityAvailable = itemSupplier.item.itemStackLimit - InventoryController.shared().GetItemQty(itemSupplier.item);
        // The wallet divided by the unit price is floored, so a quotient of 2.7 allows 2.
        int quantityAffordable = Mathf.FloorToInt((CurrencyController.shared().PlayerCurrency / itemSupplier.item.itemPrice.buyPrice));
        int maxQtyToBuy = Mathf.Min(quantityAvailable, quantityAffordable);

		// don't allow for a zero amount selection, even if amount is zero
		buyQtySlider.minValue = (maxQtyToBuy > 0) ? 1 : 0;
		buyQtySlider.maxValue = maxQtyToBuy;
		buyQtySlider.value = buyQtySlider.minValue;

		// Called directly so the label, supplier amount and total price match the starting value
		// without waiting on a slider event.
		OnChangeBoughtQuantity(buyQtySlider);
	}

	public void OnChangeBoughtQuantity(Slider slider)
	{
		int qtyToBuy = (int)slider.value;
		textQuantityToBuy.text = qtyToBuy.ToString();
		itemSupplier.amount = qtyToBuy;

		// compute total price
		if (itemSupplier.item != null)
		{
			Currency itemPrice = itemSupplier.item.itemPrice.buyPrice ;
			Currency totalPrice = itemPrice * qtyToBuy;

			//enable buy button when user can afford the item
			buyConfirmationButtonGO.GetComponent<Button>().interactable = qtyToBuy > 0 && CurrencyController.shared().IsAffordable(totalPrice);

			//show price
			textBuyConfPriceGraphite.text = totalPrice.graphite.ToString();
			textBuyConfPriceBuckyballs.text = totalPrice.buckyballs.ToString();
			textBuyConfPriceDiamond.text = totalPrice.diamonds.ToString();
		}
	}

	public void ChangeBuyQuantityBy(int quantity)
	{
		// At either bound the slider clamps, so pressing past the minimum or maximum leaves the
		// value unchanged.
		buyQtySlider.value += quantity;
	}

	public void ConfirmBuy()
	{
        // If BuyItem fails the confirmation window stays open; the currency labels below refresh
        // in either case.
        if (itemSupplier.BuyItem())
        {
            AudioClip audioClip = Resources.Load<AudioClip>("SFX/UI/SE75_UI_Coins_Clinking");
            if (AudioController.shared() != null)
            {
                AudioController.shared().PlayClipAtPoint(audioClip, Vector3.zero);
            }

            buyConfirmationWindowGO.SetActive(false);

            int itemQty = InventoryController.shared().GetItemQty(itemSupplier.item);
            textItemName.text = itemSupplier.item.GetItemName() + "\n<size=24>Acquired : " + itemQty + "</size>";
            textItemDesc.text = itemSupplier.item.GetItemDescription();
        }

        UpdatePlayerCurrency();
    }

    #endregion
    #region tutorial

    public void TutorialButtonOnClick()
    {
        tutorialFrame.GetComponent<TutorialMenuController>().StartTutorial();
    }

    #endregion
    #region exit

    public void ExitShop()
    {
        AudioClip audioClip = Resources.Load<AudioClip>("SFX/UI/SE67_UI_Menu&Popup_Close");
        if (AudioController.shared() != null)
        {
            AudioController.shared().PlayClipAtPoint(audioClip, Vector3.zero);
        }

        // Hides the parent object, closing the whole shop container rather than only this
        // component's object.
        transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns true only when the shop closed. Otherwise one Back press closes a single inner
    /// layer, the buy confirmation before a running tutorial, while forceClose skips both checks
    /// and always exits.
    /// </summary>
    public override bool AndroidBackOnClick(bool forceClose = false)
    {
		base.AndroidBackOnClick(forceClose);

		if (forceClose)
        {
            ExitShop();
            return true;
		}

        if (buyConfirmationWindowGO.activeSelf)
        {
            buyConfirmationWindowGO.SetActive(false);
            return false;
        }

        if (tutorialFrame.GetComponent<TutorialMenuController>().IsOnTutorial())
        {
            tutorialFrame.GetComponent<TutorialMenuController>().EndTutorial();
            return false;
        }

        ExitShop();
        return true;
	}
	#endregion
	#endregion

}
