/*
 * Runs an inventory menu with six item tabs. On enable it resets the tab history, shows the potion
 * tab and pauses mob patrols; on disable it destroys the built slots and resumes the patrols. Each
 * tab view hides every central and right panel, destroys the left-panel slots and rebuilds them
 * from an InventoryController list, giving each entry a clickable item button whose sprites arrive
 * through coroutines. Selecting an item fills the shared right panel and sets up the shared
 * ItemSupplier and quantity slider, which the sell window reads and ConfirmSell writes back into
 * slot counts and currency text. Potion and book equip slots write into the party's Roub statistic
 * and refresh the stat texts, and the Android back button closes popups, the tutorial and tab
 * history before closing the menu.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIInventoryManager : BaseUIMenuManager, IUIManager
{
    #region APPARATUS

    [Header("Inventory Database")]
    
    [Tooltip("All inventory slots will be a child of Transform Object assigned in this variable")]
    public Transform transInventorySlots;
    /// <summary>
    /// Holds the item and amount the sell flow acts on. ShowSellButton and OnChangeSellQuantity set
    /// it, and ConfirmSell calls its SellItem.
    /// </summary>
    public ItemSupplier itemSupplier;
    /// <summary>
    /// Shown only when the selected item has a positive inventory quantity.
    /// ShowItemInfoOnRightPanel places it again below the sell price each time an item is shown.
    /// </summary>
    public GameObject btnSellGO;
    /// <summary>
    /// Resized in ShowItemInfoOnRightPanel so that long item descriptions stay inside the frame.
    /// </summary>
    public RectTransform panelBackgroundFrame;

    [Tooltip("Tab Selection Toggle Group")]
    public ToggleGroup itemTabToggleGroup;
    /// <summary>
    /// Switched on in every OnEnable and placed first in the tab history, so repeated back presses
    /// end on this tab.
    /// </summary>
    public Toggle defaultActiveToggle;
    /// <summary>
    /// The last tab that ViewTab acted on. ViewTab ignores a toggle equal to it, so selecting the
    /// open tab again does not rebuild its slots.
    /// </summary>
    private Toggle currActiveTab;
    #endregion

    #region POTION

    [Header("Potion")]
    public GameObject potionCentralPanelGO;
    public GameObject potionRightPanelGO;

    // Inventory UI Cache
    private UISlotInventory[] uiPotSlotInventory;

    // Slot UI Cache
    public UIPotionSlotEquipped[] uiPotSlotEquipped;

    // Rouburus Stats UI Cache
    public TextMeshProUGUI textRoubLevelInPotion;
    public TextMeshProUGUI textTNLInPotion;
    public TextMeshProUGUI textRoubHPInPotion;
    public TextMeshProUGUI textRoubDEFInPotion;
    public TextMeshProUGUI textRoubATKInPotion;
    public TextMeshProUGUI textRoubACCInPotion;
    public TextMeshProUGUI textMiscEqBuffInPotion;
    #endregion

    #region EQUIPMENT

    [Header("Equipment")]
    public GameObject weapCentralPanelGO;
    public GameObject weapRightPanelGO;

    // Inventory Equipment
    private EquipmentItem[] soWeaponInInventory;

    /// <summary>
    /// Slot cache of the book tab, index-aligned with soWeaponInInventory. ViewBookWindow replaces
    /// both together, and PopulateEquippedBooks reads them in pairs.
    /// </summary>
    private UISlotInventory[] uiWeapSlotInventory;

    // Slot UI Cache
    public UIBookSlotEquipped[] uiWeapSlotEquipped;
    #endregion

    #region ORB
    [Header("Orb")]
    public GameObject orbCentralPanelGO;
    public GameObject orbRightPanelGO;

    // Inventory UI Cache
    private UISlotInventory[] uiOrbSlotInventory;
    /// <summary>
    /// Stays transparent until a selected item's full sprite finishes loading in
    /// ShowItemInfoOnRightPanel.
    /// </summary>
    public UnityEngine.UI.Image imgBigOrbDisplay;
    public TMPro.TextMeshProUGUI txtDisplayedOrbName;

    #endregion

    #region CARD
    [Header("Card")]
    public GameObject cardCentralPanelGO;
    public GameObject cardRightPanelGO;

    // Inventory UI Cache
    private UISlotInventory[] uiCardSlotInventory;
    public UnityEngine.UI.Image imgBigCardDisplay;
    public TMPro.TextMeshProUGUI txtDisplayedCardName;

    #endregion

    #region INGREDIENTS
    [Header("Ingredients")]
    public GameObject ingredientsCentralPanelGO;
    public GameObject ingredientsRightPanelGO;

    // Inventory UI Cache
    private UISlotInventory[] uiIngredientSlotInventory;
    public UnityEngine.UI.Image imgBigIngredientDisplay;
    public TMPro.TextMeshProUGUI txtDisplayedIngredientName;

    #endregion

    #region APPARATUS ITEMS

    [Header("Apparatus Items")]
    public GameObject apparatusCentralPanelGO;
    public GameObject apparatusRightPanelGO;

    // Inventory UI Cache
    private UISlotInventory[] uiApparatusSlotInventory;
    public UnityEngine.UI.Image imgBigApparatusDisplay;
    public TMPro.TextMeshProUGUI txtDisplayedApparatusName;

    #endregion

    #region BOTTOM PANEL

    [Header("Bottom Panel")]

    public TextMeshProUGUI playerCurrencyGraphite;
    public TextMeshProUGUI playerCurrencyBuckyballs;
    public TextMeshProUGUI playerCurrencyDiamond;

    #endregion

    #region RIGHT PANEL

    [Header("Right Panel")]

    public Image itemTypeHeaderIcon;
    public TextMeshProUGUI itemTypeHeaderText;

    // Item in Use
    public Image itemPic;
    public Image itemBG;
    public Image itemFrame;

    public TextMeshProUGUI textItemName;
    public TextMeshProUGUI textItemDesc;

    // Discover and Sell Price
    public TextMeshProUGUI textPriceGraphite;
    public TextMeshProUGUI textPriceBuckyballs;
    public TextMeshProUGUI textPriceDiamond;

    public TextMeshProUGUI textRoubLevel;
    public TextMeshProUGUI textTNL;
    public TextMeshProUGUI textRoubHP;
    public TextMeshProUGUI textRoubDEF;
    public TextMeshProUGUI textRoubATK;
    public TextMeshProUGUI textRoubACC;
    public TextMeshProUGUI textRoubMiscStats;

    /// <summary>
    /// ShowPotionUseButton places this under the item description and stores the potion slot index
    /// on its UIPotionIndexCacher, where UsePotion reads it.
    /// </summary>
    public GameObject btnPotionUseGO;
    /// <summary>
    /// Its maximum is the selected item's inventory quantity, and its value, cut to an int, is the
    /// amount to sell.
    /// </summary>
    public Slider sellQtySlider;
    public TextMeshProUGUI textQuantityToSell;

    #endregion

    #region SELL_CONFIRMATION_WINDOW

    /// <summary>
    /// Each OnHold event from these steps the sell slider by one. The handlers are subscribed in
    /// Start.
    /// </summary>
    public TapAndHoldComponent tapHoldCompDecrease, tapHoldCompIncrease;
    public GameObject sellConfirmationWindowGO;
    /// <summary>
    /// Shown instead of the confirmation window while the potion-equipping tutorial state is not
    /// yet met.
    /// </summary>
    public GameObject sellProhibitGO;
    /// <summary>
    /// Shown instead of the confirmation window when the selected item has no stock and is the
    /// Roub's equipped weapon.
    /// </summary>
    public GameObject sellProhibit_equippedGO;

    public GameObject sellPriceGO;
    public TextMeshProUGUI textSellConfPriceGraphite;
    public TextMeshProUGUI textSellConfPriceBuckyballs;
    public TextMeshProUGUI textSellConfPriceDiamond;

    #endregion

    #region TUTORIAL

    [Header("Tutorial")]
    public GameObject tutorialFrame;

    #endregion

    /// <summary>
    /// Toggles in the order the player opened them, starting with the default tab.
    /// AndroidBackOnClick walks this list backwards.
    /// </summary>
    private System.Collections.Generic.List<Toggle> historyTab = new System.Collections.Generic.List<Toggle>();

    /// <summary>
    /// Start runs once per component, so the hold handlers are added once even though the menu is
    /// enabled and disabled many times.
    /// </summary>
    private void Start()
    {
        // Short Tap Events
        tapHoldCompDecrease.OnHold += SubtractSellQuantity;
        tapHoldCompIncrease.OnHold += AddSellQuantity;
    }

    private void OnEnable()
    {
        // The menu restarts on the default tab with a one-entry history, whatever tab was open the
        // last time it closed.
        currActiveTab = defaultActiveToggle;
        defaultActiveToggle.isOn = true;
        historyTab.Clear();
        historyTab.Add(defaultActiveToggle);

        AudioClip openInvSE = (AudioClip)Resources.Load ("SFX/UI/SE66_UI_Menu&Popup_Opened");
        if (AudioController.shared() != null) {
            AudioController.shared ().PlayClipAtPoint (openInvSE, Vector3.zero);
        }

        UpdatePlayerCurrency();
        // Builds the potion tab directly rather than through ViewTab, so no second history entry
        // is added.
        ViewPotionWindow();

        // Patrols stay paused while the menu is open and are resumed in OnDisable.
        if(MobsManager.shared())
        {
            MobsManager.shared().PauseAllPatrol();
        }

        // When the inventory tooltip tutorial state is not met, the state is recorded through
        // SetTutorialState before the tutorial starts.
        if (EventStateController.shared().IsTutorialStateMeet(new TutorialState(TutorialType.Tutorial_ToolTip_Inventory, true)) == false)
        {
            EventStateController.shared().SetTutorialState(new TutorialState(TutorialType.Tutorial_ToolTip_Inventory, true), false);
            TutorialButtonOnClick();
        }

        // Registers this menu as the active window when a UIGeneralManager exists.
        if(UIGeneralManager.shared() != null)
        {
            UIGeneralManager.shared().activeWindow = this;
        }
    }

    /// <summary>
    /// The D2 format pads to at least two digits, so 7 shows as 07 and 250 stays 250.
    /// </summary>
    private void UpdatePlayerCurrency()
    {
        Currency pc = CurrencyController.shared().PlayerCurrency;

        playerCurrencyGraphite.text = pc.graphite.ToString("D2");
        playerCurrencyBuckyballs.text = pc.buckyballs.ToString("D2");
        playerCurrencyDiamond.text = pc.diamonds.ToString("D2");
    }

    private void AddSellQuantity(GameObject sender)
    {
        // Hold increments go through ChangeSellQuantityBy, so the slider keeps the value within
        // its range.
        ChangeSellQuantityBy(1);
    }

    private void SubtractSellQuantity(GameObject sender)
    {
        ChangeSellQuantityBy(-1);
    }

    public void ViewTab()
    {
        // Reads the toggle that is on in the group. None is on after ExitInventory switches them
        // all off.
        Toggle tab = itemTabToggleGroup.ActiveToggles().FirstOrDefault();
        // Returning early keeps a repeated or empty selection from adding history or rebuilding
        // slots.
        if (currActiveTab == tab || tab == null)
        {
            return;
        }

        // Every real tab switch is appended, so the back button can step through the path the
        // player took.
        historyTab.Add(tab);
        currActiveTab = tab;

        AudioClip subTabSwitchingClip = (AudioClip)Resources.Load ("SFX/UI/SE68_UI_Menu_ChangeTab03");
        if (AudioController.shared() != null) {
            AudioController.shared ().PlayClipAtPoint (subTabSwitchingClip, Vector3.zero);
        }

        // Reset everything
        ShowItemInfoOnRightPanel(null, null);
        sellPriceGO.SetActive(false);

        btnPotionUseGO.SetActive(false);
        btnSellGO.SetActive(false);

        // Assign
        if (currActiveTab.name == "Tab Potions")
        {
            ViewPotionWindow();
        }

        if (currActiveTab.name == "Tab Books")
        {
            ViewBookWindow();
        }

        if (currActiveTab.name == "Tab Orbs")
        {
            ViewOrbWindow();
        }

        if (currActiveTab.name == "Tab Cards")
        {
            ViewCardWindow();
        }

        if (currActiveTab.name == "Tab Ingredients")
        {
            ViewIngredientWindow();
        }

        if (currActiveTab.name == "Tab Apparatus")
        {
            ViewApparatusWindow();
        }
    }

    #region TAB POTION

    /// <summary>
    /// OnClick [Tab1] Potion
    /// </summary>
    public void ViewPotionWindow()
    {
        // StopAllCoroutines cancels sprite loads still running for slots that are about to be
        // destroyed. It also stops every other coroutine started on this component.
        StopAllCoroutines();
        DisableAllCentralAndRightPanels();
        potionCentralPanelGO.SetActive(true);
        potionRightPanelGO.SetActive(true);

        // Equipped-slot items are destroyed and then rebuilt from the Roub's potion list. After
        // that the left panel is rebuilt with potion drag handlers.
        DepopulateEquippedPotions();
        DepopulateItemsInLeftPanel();
        PopulateEquippedPotions();

        var PotionItems = InventoryController.shared().PotionItem;
        PopulateInventory<UIPotionDragHandler>(PotionItems, ref uiPotSlotInventory);
        // Stats are refreshed last, so the texts match the current weapon and modifiers.
        UpdateRoubStatsByBookInPotion();
    }

    #endregion

    #region TAB BOOKS

    public void ViewBookWindow()
    {
        StopAllCoroutines();
        DisableAllCentralAndRightPanels();
        weapCentralPanelGO.SetActive(true);
        weapRightPanelGO.SetActive(true);

        DepopulateEquippedBooks();
        DepopulateItemsInLeftPanel();

        var WeaponItems = InventoryController.shared().CategoryBookItems;

        // The returned item array is index-aligned with uiWeapSlotInventory and is kept cast to
        // EquipmentItem. Cast throws if any entry is not an EquipmentItem.
        SOItem[] tmpSOArr = PopulateInventory<UIBookDragHandler>(WeaponItems, ref uiWeapSlotInventory);
        soWeaponInInventory = tmpSOArr.Cast<EquipmentItem>().ToArray();

        // Must come after PopulateInventory, because it scans the arrays that call just filled.
        PopulateEquippedBooks();
        UpdateRoubStatsByBook();
    }

    #endregion

    #region TAB ORBS

    public void ViewOrbWindow()
    {
        StopAllCoroutines();
        DisableAllCentralAndRightPanels();
        orbCentralPanelGO.SetActive(true);
        orbRightPanelGO.SetActive(true);

        DepopulateItemsInLeftPanel();

        var OrbItems = InventoryController.shared().OrbItems;
        // Orbs get tap handlers rather than drag handlers, and this tab has no equipped slots.
        PopulateInventory<UIOrbTapHandler>(OrbItems, ref uiOrbSlotInventory);
    }

    #endregion

    #region TAB CARDS

    public void ViewCardWindow()
    {
        StopAllCoroutines();
        DisableAllCentralAndRightPanels();
        cardCentralPanelGO.SetActive(true);
        cardRightPanelGO.SetActive(true);

        DepopulateItemsInLeftPanel();

        var CardItems = InventoryController.shared().CardItems;
        PopulateInventory<UIPetCardTapHandler>(CardItems, ref uiCardSlotInventory);
    }

    #endregion

    #region TAB INGREDIENTS

    public void ViewIngredientWindow()
    {
        StopAllCoroutines();
        DisableAllCentralAndRightPanels();
        ingredientsCentralPanelGO.SetActive(true);
        ingredientsRightPanelGO.SetActive(true);

        DepopulateItemsInLeftPanel();

        // Ingredients use the category list and tap handlers, the same pattern as orbs and cards.
        var IngredientItems = InventoryController.shared().CategoryIngredientItems;
        PopulateInventory<UIIngredientTapHandler>(IngredientItems, ref uiIngredientSlotInventory);
    }

    #endregion

    #region TAB APPARATUS

    public void ViewApparatusWindow()
    {
        StopAllCoroutines();
        DisableAllCentralAndRightPanels();
        apparatusCentralPanelGO.SetActive(true);
        apparatusRightPanelGO.SetActive(true);

        DepopulateItemsInLeftPanel();

        var ApparatusItems = InventoryController.shared().CategoryApparatusItems;
        PopulateInventory<UIApparatusTapHandler>(ApparatusItems, ref uiApparatusSlotInventory);
    }

    #endregion

    /// <summary>
    /// Undoes OnEnable: destroys the built slots and equipped items, cancels pending sprite loads
    /// and resumes mob patrols.
    /// </summary>
    public void OnDisable()
    {
        DepopulateEquippedBooks();
        DepopulateEquippedPotions();
        DepopulateItemsInLeftPanel();
        StopAllCoroutines();

        if (MobsManager.shared())
        {
            MobsManager.shared().ContinueAllPatrol();
        }
    }

    #region HELPER

    /// <summary>
    /// Builds one slot per inventory entry under transInventorySlots, each holding a button that
    /// uses handler T, and returns the entries' items in slot order. The new slot array replaces
    /// the caller's cache through ref. Old children are not cleared here, so callers destroy them
    /// first.
    /// </summary>
    private SOItem[] PopulateInventory<T>(System.Collections.Generic.List<InventoryItem> invItems, ref UISlotInventory[] invSlot) where T : MonoBehaviour
    {
        //Adjust Panel Height
        var invSlotRect = transInventorySlots.GetComponent<RectTransform>();
        var invParentGrid = transInventorySlots.GetComponent<UnityEngine.UI.GridLayoutGroup>();

        // The anchored position is zeroed before the rect is read and again after resizing, which
        // returns the scrolled content to its start.
        invSlotRect.anchoredPosition = Vector2.zero;
        var originalSize = invSlotRect.rect;

        // With cells 180 high and spacing 20, a row takes 200. Seven items make CeilToInt(3.5) = 4
        // rows, or 800, which is raised to the 970 minimum. Twelve items make 6 rows, or 1200.
        var singleInvSlotHeight = (int)(invParentGrid.cellSize.y + invParentGrid.spacing.y);
        // 2 item per row
        var numInvSlotRows = (int)Mathf.CeilToInt(invItems.Count/2.0f);
        var buildHeight = numInvSlotRows * singleInvSlotHeight;

        // The content never shrinks below this height, even with no items.
        int minRequiredHeight = 970;

        invSlotRect.sizeDelta = new Vector2(originalSize.width, Mathf.Max(buildHeight, minRequiredHeight));
        invSlotRect.anchoredPosition = Vector2.zero;

        invSlot = new UISlotInventory[invItems.Count];
        var soItemList = new SOItem[invItems.Count];

        for (int i = 0; i < invItems.Count; i++)
        {
            // Each slot is a fresh instance of the SlotInventory prefab, named InvSlot00,
            // InvSlot01 and so on. Its scale is reset to one after reparenting because SetParent
            // keeps the world transform by default.
            var slotInventoryGO = Instantiate(Resources.Load("Prefabs/UI/Generic/SlotInventory")) as GameObject;
            slotInventoryGO.name = "InvSlot" + i.ToString("D2");
            slotInventoryGO.transform.SetParent(transInventorySlots);

            var rectTrans = slotInventoryGO.GetComponent<RectTransform>();
            rectTrans.anchoredPosition = Vector3.zero;
            rectTrans.localScale = Vector3.one;

            invSlot[i] = slotInventoryGO.GetComponent<UISlotInventory>();
            soItemList[i] = invItems[i].SOItem;

            CreateItemButton<T>(invSlot[i], invItems[i].SOItem, invItems[i].quantity);
        }

        return soItemList;
    }

    /// <summary>
    /// Builds the clickable item object inside a slot. The object takes the item's name, and the
    /// add-back and sell methods find slots by comparing that name, so item names need to be
    /// distinct within a tab. T must implement IUITouchHandler, or the cast below gives null and
    /// SetSO cannot be called.
    /// </summary>
    private void CreateItemButton<T>(UISlotInventory uiInvSlot, SOItem soItem, int quantity) where T : MonoBehaviour
    {
        var itemGameObject = new GameObject(soItem.GetItemName());
        itemGameObject.transform.SetParent(uiInvSlot.ItemTransform);
        var itemRectTransform = itemGameObject.AddComponent<RectTransform>();
        itemRectTransform.localPosition = Vector3.zero;
        itemRectTransform.localScale = Vector3.one;

        itemGameObject.AddComponent<CanvasGroup>();
        var itemImage = itemGameObject.AddComponent<Image>();
        // A fully transparent Image gives the Button a raycast target without drawing anything.
        itemImage.color = new Vector4 (1, 1, 1, 0);

        var itmBtnUITouchHandler = itemGameObject.AddComponent<T>() as IUITouchHandler;
        itmBtnUITouchHandler.SetSO(soItem);
        itmBtnUITouchHandler.SetUIManager(this);

        var itemButton = itemGameObject.AddComponent<Button>();
        itemButton.onClick.AddListener(() => 
        {
            itmBtnUITouchHandler.RespondToClick();
        });

        // The slot quantity and its label start from the inventory entry's quantity.
        uiInvSlot.StackedQuantity = quantity;
        uiInvSlot.TxtStackedQty.text = uiInvSlot.StackedQuantity.ToString ();

        uiInvSlot.GetComponentInChildren<ToolTip> ().toolTipText = soItem.GetItemName();

        // Add Background
        var background = new GameObject("Background");
        // Children are added in the order Background, ItemPic, Frame. Later siblings draw on top,
        // so the frame covers the picture and the picture covers the background. The equip and
        // sell methods look these names up with FindChild.
        background.layer = LayerMask.NameToLayer("UI");
        background.transform.SetParent(itemGameObject.transform);

        var backGroundRectTransform = background.AddComponent<RectTransform>();
        backGroundRectTransform.sizeDelta = new Vector2(160, 160);
        backGroundRectTransform.localPosition = Vector3.zero;
        backGroundRectTransform.localScale = Vector3.one;

        var bgImage = background.AddComponent<Image>();
        bgImage.color = Vector4.zero;

        // Each layer starts invisible and becomes opaque only when its sprite arrives. The
        // callback checks that the Image still exists, because the slot may be destroyed before
        // loading finishes.
        StartCoroutine(soItem.LoadAsyncItemBG((bgSprite) => 
        {
            if (bgImage) {
                bgImage.sprite = bgSprite;
                bgImage.color = Vector4.one;
            }
        }));

        var itemPic = new GameObject("ItemPic");
        itemPic.layer = LayerMask.NameToLayer("UI");
        itemPic.transform.SetParent(itemGameObject.transform);

        var itemPicRectTransform = itemPic.AddComponent<RectTransform>();
        // The picture is 140 square, set inside the 160-square background and frame.
        itemPicRectTransform.sizeDelta = new Vector2(140, 140);
        itemPicRectTransform.localPosition = Vector3.zero;
        itemPicRectTransform.localScale = Vector3.one;

        var itemPicImage = itemPic.AddComponent<Image>();
        itemPicImage.color = Vector4.zero;
        StartCoroutine(soItem.LoadAsyncItemSpriteFull((itemSprite) => 
        {
            if (itemPicImage) {
                itemPicImage.sprite = itemSprite;
                itemPicImage.color = Vector4.one;
            }
        }));

        // Add Frame
        var frame = new GameObject("Frame");
        frame.layer = LayerMask.NameToLayer("UI");
        frame.transform.SetParent(itemGameObject.transform);

        var frameRectTransform = frame.AddComponent<RectTransform>();
        frameRectTransform.sizeDelta = new Vector2(160, 160);
        frameRectTransform.localPosition = Vector3.zero;
        frameRectTransform.localScale = Vector3.one;

        var frameImage = frame.AddComponent<Image>();
        frameImage.color = Vector4.zero;

        StartCoroutine(soItem.LoadAsyncSlotFrame((frameSprite) => 
        {
            if (frameSprite) {
                frameImage.sprite = frameSprite;
                frameImage.color = Vector4.one;
            }

        }));
    }

    /// <summary>
    /// For each non-null equipped potion, the UI slot at the same index shows it, so
    /// uiPotSlotEquipped needs at least as many slots as the Roub's potion list has entries. An
    /// equipped entry whose quantity is zero is replaced by the matching inventory item before it
    /// is displayed.
    /// </summary>
    private void PopulateEquippedPotions()
    {
        var roub = PartyManager.shared().GetRoubStatistic();
        var equippedPotions = roub.Potions;

        for (int i = 0; i < equippedPotions.Count; i++)
        {
            if (equippedPotions[i] != null)
            {
                var potionItem = equippedPotions[i].SOItem as PotionItem;
                UIPotionSlotEquipped slotEquipped = uiPotSlotEquipped[i];

                if (equippedPotions[i].quantity == 0)
                {
                    var newItem = InventoryController.shared().GetItem(equippedPotions[i].SOItem);
                    roub.SetPotionAtIndex(i, newItem);
                }

                slotEquipped.AssignPotionFromEquippedList(potionItem);
            }
        }
    }

    /// <summary>
    /// Marks the equipped-book slot only when the Roub's weapon is one of the listed book items,
    /// compared by reference. A weapon missing from the list leaves the slot empty.
    /// </summary>
    private void PopulateEquippedBooks()
    {
        var roub = PartyManager.shared().GetRoubStatistic();
        var bookItem = roub.Weapon;

        for (int i = 0; i < uiWeapSlotInventory.Length; i++)
        {
            if (soWeaponInInventory[i] == bookItem)
            {
                uiWeapSlotEquipped[0].AssignBookFromEquippedList(bookItem);
            }
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the old slots stay children until then.
    /// Walking from the last index removes each child either way.
    /// </summary>
    private void DepopulateItemsInLeftPanel()
    {
        // Destroy child objs in slotInvs
        for (int i = transInventorySlots.childCount - 1; i >= 0; i--)
        {
            Destroy(transInventorySlots.GetChild(i).gameObject);
        }
    }
    #endregion

    /// <summary>
    /// Each View*Window method calls this first, so only the chosen tab's pair of panels ends up
    /// active.
    /// </summary>
    private void DisableAllCentralAndRightPanels()
    {
        potionCentralPanelGO.SetActive(false);
        potionRightPanelGO.SetActive(false);
        weapCentralPanelGO.SetActive(false);
        weapRightPanelGO.SetActive(false);
        orbCentralPanelGO.SetActive(false);
        orbRightPanelGO.SetActive(false);
        cardCentralPanelGO.SetActive(false);
        cardRightPanelGO.SetActive(false);

        ingredientsCentralPanelGO.SetActive(false);
        ingredientsRightPanelGO.SetActive(false);
        apparatusCentralPanelGO.SetActive(false);
        apparatusRightPanelGO.SetActive(false);
    }

    #region EQUIP

    #region EQUIP POTION

    /// <summary>
    /// Clears the first five potion name labels, then destroys the item object in each UI slot
    /// whose Roub potion entry is non-null.
    /// </summary>
    private void DepopulateEquippedPotions()
    {
        for (int i = 0; i < 5; i++)
        {
            uiPotSlotEquipped[i].txtPotName.text = string.Empty;
        }

        var roub = PartyManager.shared().GetRoubStatistic();
        var equippedPotions = roub.Potions;

        for (int i = 0; i < equippedPotions.Count; i++)
        {
            if (equippedPotions[i] != null)
            {
                var itemGO = uiPotSlotEquipped[i].item;
                if (itemGO)
                {
                    Destroy(itemGO);
                }
            }
        }
    }

    /// <summary>
    /// A slot's name label is shown only while that slot holds an item object.
    /// </summary>
    public void ShowPotionsName()
    {
        for (int i = 0; i < uiPotSlotEquipped.Length; i++)
        {
            var isThereAPotInSlot = uiPotSlotEquipped[i].item != null;
            uiPotSlotEquipped[i].transPotName.gameObject.SetActive(isThereAPotInSlot);
        }
    }

    /// <summary>
    /// Only the clicked slot shows its remove button. Passing null or false hides every one.
    /// </summary>
    public void ShowPotionRemoveButton(GameObject clickedSlotGO, bool showButton)
    {
        for (int i = 0; i < uiPotSlotEquipped.Length; i++)
        {
            if (clickedSlotGO == uiPotSlotEquipped[i].gameObject && showButton)
            {
                uiPotSlotEquipped[i].transRemoveButton.gameObject.SetActive(true);
            }
            else
            {
                uiPotSlotEquipped[i].transRemoveButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns one unit to the first left-panel slot whose item object name matches itemGO's name.
    /// The cache is rebuilt from the live children, so it reflects whatever slots are currently
    /// under transInventorySlots. If nothing matches, no count changes.
    /// </summary>
    public void AddBackPotionToInventory(GameObject itemGO)
    {
        // clear uiPotSlotInventory
        uiPotSlotInventory = null;

        uiPotSlotInventory = transInventorySlots.GetComponentsInChildren<UISlotInventory>();
        for (int i = 0; i < uiPotSlotInventory.Length; i++)
        {
            if (uiPotSlotInventory[i].item.name == itemGO.name)
            {
                uiPotSlotInventory[i].IncreaseQuantity(1);
                break;
            }
        }
    }

    #endregion // EQUIP POTION END

    #region EQUIP BOOK

    /// <summary>
    /// Only the single weapon slot at index 0 is cleared.
    /// </summary>
    private void DepopulateEquippedBooks()
    {
        var itemGO = uiWeapSlotEquipped[0].item;
        if (itemGO)
        {
            Destroy(itemGO);
        }
    }

    public void ShowBookRemoveButton(GameObject clickedSlotGO, bool showButton)
    {
        for (int i = 0; i < uiWeapSlotEquipped.Length; i++)
        {
            if (clickedSlotGO == uiWeapSlotEquipped[i].gameObject && showButton)
            {
                uiWeapSlotEquipped[i].transRemoveButton.gameObject.SetActive(true);
            }
            else
            {
                uiWeapSlotEquipped[i].transRemoveButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Uses the same name-matching rule as AddBackPotionToInventory, applied to the book slot
    /// cache.
    /// </summary>
    public void AddBackBookToInventory(GameObject itemGO)
    {
        uiWeapSlotInventory = null;

        uiWeapSlotInventory = transInventorySlots.GetComponentsInChildren<UISlotInventory>();
        for (int i = 0; i < uiWeapSlotInventory.Length; i++)
        {
            if (uiWeapSlotInventory[i].item.name == itemGO.name)
            {
                uiWeapSlotInventory[i].IncreaseQuantity(1);
                break;
            }
        }
    }
    #endregion // EQUIP BOOK END

    #region COMMON

    /// <summary>
    /// With a potion selected, each empty equipped slot shows its ring and lock marker. With null,
    /// every flag stays false, so the markers on empty slots are hidden. Occupied slots are never
    /// changed.
    /// </summary>
    public void HighlightAvailablePotionSpot(PotionItem tapSelectedSOPotionItem)
    {
        bool[] shouldShowMarker = new bool[uiPotSlotEquipped.Length];

        if (tapSelectedSOPotionItem != null) 
        {
            for (int i = 0; i < uiPotSlotEquipped.Length; i++)
            {
                shouldShowMarker[i] = uiPotSlotEquipped[i].item == null;
            }
        }

        for (int i = 0; i < uiPotSlotEquipped.Length; i++)
        {
            if(uiPotSlotEquipped[i].item == null)
            {
                uiPotSlotEquipped[i].ShowGoldRingAndLock(shouldShowMarker[i]);
            }
        }
    }

    /// <summary>
    /// Same rule as HighlightAvailablePotionSpot, applied to the book slots.
    /// </summary>
    public void HighlightAvailableBookSpot(EquipmentItem tapSelectedSOEquipmentItem)
    {
        bool[] shouldShowMarker = new bool[uiWeapSlotEquipped.Length];

        if (tapSelectedSOEquipmentItem != null) 
        {
            for (int i = 0; i < uiWeapSlotEquipped.Length; i++)
            {
                shouldShowMarker[i] = uiWeapSlotEquipped[i].item == null;
            }
        }

        for (int i = 0; i < uiWeapSlotEquipped.Length; i++)
        {
            if(uiWeapSlotEquipped[i].item == null)
            {
                uiWeapSlotEquipped[i].ShowGoldRingAndLock(shouldShowMarker[i]);
            }
        }
    }

    /// <summary>
    /// Runs after a potion copy lands in an equipped slot. It restyles the copy with the rounded
    /// background and locks the slot, then stores the inventory item in the Roub's potion list at
    /// slotIndex. It makes the source slot visible again while stock remains, then shows or clears
    /// the right panel according to the remaining quantity.
    /// </summary>
    public void UpdateInformationPotion(UIPotionSlotEquipped recieverSlot, UISlotInventory sourceSlot, int slotIndex, UIPotionDragHandler dupItemDragHandler)
    {
        // Set EquippedSlot
        recieverSlot.txtPotName.text = dupItemDragHandler.soPotionItem.GetItemName();

        var bgImg = dupItemDragHandler.transform.FindChild("Background").GetComponent<Image>();
        var itemPicImg = dupItemDragHandler.transform.FindChild("ItemPic").GetComponent<Image>();
        bgImg.color = Vector4.zero;

        StartCoroutine(dupItemDragHandler.soPotionItem.LoadAsyncItemBGRounded((bgSprite) => 
        {
            if (bgImg) {
                bgImg.sprite = bgSprite;
                bgImg.color = Vector4.one;
            }
        }));

        // The picture is loaded again only when the copy has no sprite yet. Otherwise it is just
        // made opaque.
        if (itemPicImg.sprite == null)
        {
            itemPicImg.color = Vector4.zero;
            StartCoroutine(dupItemDragHandler.soPotionItem.LoadAsyncItemSpriteFull((potSprite) => 
            {
                if (itemPicImg) {
                    itemPicImg.sprite = potSprite;
                    itemPicImg.color = Vector4.one;
                }
            }));
        }
        else
        {
            itemPicImg.color = Vector4.one;
        }
        recieverSlot.ringAndLockAnimator.Play("Locking");

        // Set Inventory Menu's RHS
        HideGoldRingsAndLocks();

        var pDH = sourceSlot.item.GetComponent<UIPotionDragHandler>();

        // Assign SOPotItem to Roub
        var invItem = InventoryController.shared().GetItem(pDH.soPotionItem);
        var roub = PartyManager.shared().GetRoubStatistic();
        roub.SetPotionAtIndex(slotIndex, invItem);

        // While stock remains, the source slot's three layers are set fully opaque again.
        if (sourceSlot.StackedQuantity > 0)
        {
            // ReEnable EquippedSlot's SourceSlot Image
            var itemBGSource = sourceSlot.item.transform.FindChild("Background").GetComponent<Image>();
            var itemPicSource = sourceSlot.item.transform.FindChild("ItemPic").GetComponent<Image>();
            var itemFrameSource = sourceSlot.item.transform.FindChild("Frame").GetComponent<Image>();

            itemBGSource.color = Vector4.one;
            itemPicSource.color = Vector4.one;
            itemFrameSource.color = Vector4.one;
        }

        // Check Quantity
        var qty = InventoryController.shared().GetItemQty(dupItemDragHandler.GetSO() as SOItem);
        // Zero remaining means there is nothing left to sell, so the panel and sell button are
        // cleared.
        if (qty == 0)
        {
            ShowItemInfoOnRightPanel(null, null);
            btnSellGO.SetActive(false);
        }
        else
        {
            ShowItemInfoOnRightPanel(dupItemDragHandler, dupItemDragHandler.GetSO() as SOItem);
        }
    }

    /// <summary>
    /// Follows the same steps as UpdateInformationPotion for the single weapon slot, and adds an
    /// equip sound and a stats refresh. The Roub's weapon becomes the inventory item's SOItem.
    /// </summary>
    public void UpdateInformationBook(UIBookSlotEquipped recieverSlot, UISlotInventory sourceSlot, UIBookDragHandler dupItemDragHandler)
    {
        AudioClip audioClip = (AudioClip)Resources.Load ("SFX/UI/SE71_UI_Equip");
        AudioController.shared ().PlayClipAtPoint(audioClip, Vector3.zero);

        // Set EquippedSlot
        recieverSlot.txtBookName.text = dupItemDragHandler.soBookItem.GetItemName();

        var bgImg = dupItemDragHandler.transform.FindChild("Background").GetComponent<Image>();
        var itemPicImg = dupItemDragHandler.transform.FindChild("ItemPic").GetComponent<Image>();
        bgImg.color = Vector4.zero;

        StartCoroutine(dupItemDragHandler.soBookItem.LoadAsyncItemBGRounded((bgSprite) => 
        {
            if (bgImg) {
                bgImg.sprite = bgSprite;
                bgImg.color = Vector4.one;
            }
        }));
        if (itemPicImg.sprite == null)
        {
            itemPicImg.color = Vector4.zero;
            StartCoroutine(dupItemDragHandler.soBookItem.LoadAsyncItemSpriteFull((bookSprite) => 
            {
                if (itemPicImg) {
                    itemPicImg.sprite = bookSprite;
                    itemPicImg.color = Vector4.one;
                }
            }));
        }
        else
        {
            itemPicImg.color = Vector4.one;
        }
        recieverSlot.ringAndLockAnimator.Play("Locking");

        // Set Inventory Menu's RHS
        HideGoldRingsAndLocks();

        var pDH = sourceSlot.item.GetComponent<UIBookDragHandler>();

        // Assign SOBookItem to Roub
        var invItem = InventoryController.shared().GetItem(pDH.soBookItem);
        var roub = PartyManager.shared().GetRoubStatistic();
        roub.Weapon = invItem.SOItem as EquipmentItem;

        if (sourceSlot.StackedQuantity > 0)
        {
            // ReEnable EquippedSlot's SourceSlot Image
            var itemBGSource = sourceSlot.item.transform.FindChild("Background").GetComponent<Image>();
            var itemPicSource = sourceSlot.item.transform.FindChild("ItemPic").GetComponent<Image>();
            var itemFrameSource = sourceSlot.item.transform.FindChild("Frame").GetComponent<Image>();

            itemBGSource.color = Vector4.one;
            itemPicSource.color = Vector4.one;
            itemFrameSource.color = Vector4.one;
        }

        // Check Quantity
        var qty = InventoryController.shared().GetItemQty(dupItemDragHandler.GetSO() as SOItem);
        if (qty == 0)
        {
            ShowItemInfoOnRightPanel(null, null);
            btnSellGO.SetActive(false);
        }
        else
        {
            ShowItemInfoOnRightPanel(dupItemDragHandler, dupItemDragHandler.GetSO() as SOItem);
        }

        // Refreshes the book-tab stat texts, since the weapon has just changed.
        UpdateRoubStatsByBook();
    }

    /// <summary>
    /// Fills the stat texts shown on the potion tab. It repeats UpdateRoubStatsByBook but writes to
    /// the potion-tab texts.
    /// </summary>
    public void UpdateRoubStatsByBookInPotion()
    {
        textRoubLevelInPotion.text = string.Empty;
        textTNLInPotion.text = string.Empty;
        textRoubHPInPotion.text = string.Empty;
        textRoubDEFInPotion.text = string.Empty;
        textRoubATKInPotion.text = string.Empty;
        textRoubACCInPotion.text = string.Empty;
        textMiscEqBuffInPotion.text = "None";

        var roub = PartyManager.shared().GetRoubStatistic();
        var boo = roub.Weapon;

        SOPetticleRif sorPetticle = null;
        // The passive skill of the petticle at index 6 of the equipped list is passed to
        // CalculateModifier when one is there. Otherwise null is passed.
        var activePetticle = PetticleManager.shared().GetEquippedPetticles2()[6];
        if (activePetticle != null)
        {
            sorPetticle = activePetticle.SOPetticleRif;
        }


        SOSkill soSkillUsed = null;
        if (sorPetticle != null)
        {
            soSkillUsed = sorPetticle.passiveSkill;
        }

        // CalculateModifier must run before the Mod values are read, so that they reflect the
        // current weapon and skill.
        roub.CalculateModifier(soSkillUsed);

        int roubHpModifier = roub.MaxHpMod;
        float roubDefModifier = roub.DefMod;
        float roubAtkModifier = roub.AtkMod;
        float roubAccModifier = roub.AccMod;

        // The text uses TextMeshPro rich-text tags for size and bold.
        textRoubLevelInPotion.text = "Lv. <size=40><b>" + roub.level + "</b></size>";
        if (roub.level == roub.MaxLevel)
        {
            textTNLInPotion.text = "MAX Level";
        }
        else
        {
            textTNLInPotion.text = roub.experience + "/" + roub.ToNextLevelExp + " EXP to Level " + (roub.level + 1);
        }

        // 0.HP
        if (roubHpModifier > 0)
        {
            // A positive modifier shows in green with a plus sign, a negative one in red with its
            // own minus sign, and zero as the plain value. A MaxHp of 120 with modifier 12 reads
            // 120(+12) in green.
            textRoubHPInPotion.text = "<color=#00FF00>" + roub.MaxHp.ToString("F0") + "(+" + roubHpModifier.ToString("F0") + ")</color>";
        }
        else if (roubHpModifier < 0)
        {
            textRoubHPInPotion.text = "<color=#FF0000>" + roub.MaxHp.ToString("F0") + "(" + roubHpModifier.ToString("F0") + ")</color>";
        }
        else
        {
            textRoubHPInPotion.text = roub.MaxHp.ToString("F0");
        }

        // 1.DEF
        if (roubDefModifier > 0)
        {
            textRoubDEFInPotion.text = "<color=#00FF00>" + roub.Defense.ToString("F0") + "(+" + roubDefModifier.ToString("F0") + ")</color>";
        }
        else if (roubDefModifier < 0)
        {
            textRoubDEFInPotion.text = "<color=#FF0000>" + roub.Defense.ToString("F0") + "(" + roubDefModifier.ToString("F0") + ")</color>";
        }
        else
        {
            textRoubDEFInPotion.text = roub.Defense.ToString("F0");
        }

        // 2.ATK
        if (roubAtkModifier > 0)
        {
            textRoubATKInPotion.text = "<color=#00FF00>" + roub.Attack.ToString("F0") + "(+" + roubAtkModifier.ToString("F0") + ")</color>";
        }
        else if (roubAtkModifier < 0)
        {
            textRoubATKInPotion.text = "<color=#FF0000>" + roub.Attack.ToString("F0") + "(" + roubAtkModifier.ToString("F0") + ")</color>";
        }
        else
        {
            textRoubATKInPotion.text = roub.Attack.ToString("F0");
        }

        // 3.ACC
        if (roubAccModifier > 0)
        {
            textRoubACCInPotion.text = "<color=#00FF00>" + roub.Accuracy.ToString("F0") + "(+" + roubAccModifier.ToString("F0") + ")</color>";
        }
        else if (roubAccModifier < 0)
        {
            textRoubACCInPotion.text = "<color=#FF0000>" + roub.Accuracy.ToString("F0") + "(" + roubAccModifier.ToString("F0") + ")</color>";
        }
        else
        {
            textRoubACCInPotion.text = roub.Accuracy.ToString("F0");
        }

        // The misc list is built only when a weapon is equipped. Otherwise it stays None.
        if (boo != null)
        {
            // 4.MISC
            float critChanceMod = roub.CritMod;

            var buffContents = roub.Weapon.attribute;

            float increasedXPModifier = 0;
            float increasedGoldModifier = 0;
            float bondingChangeModifier = 0;

            // If an attribute type appears more than once, the last entry found wins.
            for (int i = 0; i < buffContents.Count; i++)
            {
                if (buffContents[i].attribute == AttributeType.Experince)
                {
                    increasedXPModifier = buffContents[i].value;
                }

                if (buffContents[i].attribute == AttributeType.GoldIncrease)
                {
                    increasedGoldModifier = buffContents[i].value;
                }

                if (buffContents[i].attribute == AttributeType.BondChance)
                {
                    bondingChangeModifier = buffContents[i].value;
                }
            }

            string critChanceStr = string.Empty;
            string xpStr = string.Empty;
            string goldStr = string.Empty;
            string bondChanceStr = string.Empty;
            textMiscEqBuffInPotion.text = string.Empty;

            // CRIT CHANCE
            if (!Mathf.Approximately(critChanceMod, 0))
            {
                // Crit chance is multiplied by 100 for display, so 0.05 reads +5%. The XP, gold
                // and bond values below are shown as stored.
                string sign = critChanceMod > 0 ? "+" + (critChanceMod * 100f).ToString() : (critChanceMod * 100f).ToString();
                critChanceStr = "Critical chance " + sign + "%\n";
            }

            // Increased XP
            if (!Mathf.Approximately(increasedXPModifier, 0))
            {
                string sign = increasedXPModifier > 0 ? "+" + increasedXPModifier.ToString() : increasedXPModifier.ToString();
                xpStr = "Experience gained " + sign + "%\n";
            }

            // Increased Gold
            if (!Mathf.Approximately(increasedGoldModifier, 0))
            {
                string sign = increasedGoldModifier > 0 ? "+" + increasedGoldModifier.ToString() : increasedGoldModifier.ToString();
                goldStr = "Gold gained " + sign + "%\n";
            }

            // Bonding Chance
            if (!Mathf.Approximately(bondingChangeModifier, 0))
            {
                string sign = bondingChangeModifier > 0 ? "+" + bondingChangeModifier.ToString() : bondingChangeModifier.ToString();
                bondChanceStr = "Bonding Chance " + sign + "%\n";
            }

            // Each present line ends with a newline, so XP 10 and gold 5 give Experience gained
            // +10% followed by Gold gained +5%. An empty result shows None.
            string miscContents = critChanceStr + xpStr + goldStr + bondChanceStr;
            if (string.IsNullOrEmpty(miscContents))
            {
                textMiscEqBuffInPotion.text = "None";
            }
            else
            {
                textMiscEqBuffInPotion.text = miscContents;
            }
        }
    }

    /// <summary>
    /// Fills the book-tab stat texts using the same steps as UpdateRoubStatsByBookInPotion.
    /// </summary>
    public void UpdateRoubStatsByBook()
    {
        textRoubMiscStats.text = string.Empty;
        textRoubLevel.text = string.Empty;
        textTNL.text = string.Empty;
        textRoubHP.text = string.Empty;
        textRoubDEF.text = string.Empty;
        textRoubATK.text = string.Empty;
        textRoubACC.text = string.Empty;
        textRoubMiscStats.text = string.Empty;

        var roub = PartyManager.shared().GetRoubStatistic();
        var book = roub.Weapon;

        SOPetticleRif sorPetticle = null;
        var activePetticle = PetticleManager.shared().GetEquippedPetticles2()[6];
        if (activePetticle != null)
        {
            sorPetticle = activePetticle.SOPetticleRif;
        }


        SOSkill soSkillUsed = null;
        if (sorPetticle != null)
        {
            soSkillUsed = sorPetticle.passiveSkill;
        }

        // CalculateModifier runs here too, before the Mod values are read.
        roub.CalculateModifier(soSkillUsed);


        int roubHpModifier = roub.MaxHpMod;
        float roubDefModifier = roub.DefMod;
        float roubAtkModifier = roub.AtkMod;
        float roubAccModifier = roub.AccMod;

        textRoubLevel.text = "Lv. <size=40><b>" + roub.level + "</b></size>";
        if (roub.level == roub.MaxLevel)
        {
            textTNL.text = "MAX Level";
        }
        else
        {
            textTNL.text = roub.experience + "/" + roub.ToNextLevelExp + " EXP to Level " + (roub.level + 1);
        }

        // 0.HP
        if (roubHpModifier > 0)
        {
            textRoubHP.text = "<color=#00FF00>" + roub.MaxHp.ToString("F0") + "(+" + roubHpModifier.ToString("F0") + ")</color>";
        }
        else if (roubHpModifier < 0)
        {
            textRoubHP.text = "<color=#FF0000>" + roub.MaxHp.ToString("F0") + "(" + roubHpModifier.ToString("F0") + ")</color>";
        }
        else
        {
            textRoubHP.text = roub.MaxHp.ToString("F0");
        }

        // 1.DEF
        if (roubDefModifier > 0)
        {
            textRoubDEF.text = "<color=#00FF00>" + roub.Defense.ToString("F0") + "(+" + roubDefModifier.ToString("F0") + ")</color>";
        }
        else if (roubDefModifier < 0)
        {
            textRoubDEF.text = "<color=#FF0000>" + roub.Defense.ToString("F0") + "(" + roubDefModifier.ToString("F0") + ")</color>";
        }
        else
        {
            textRoubDEF.text = roub.Defense.ToString("F0");
        }

        // 2.ATK
        if (roubAtkModifier > 0)
        {
            textRoubATK.text = "<color=#00FF00>" + roub.Attack.ToString("F0") + "(+" + roubAtkModifier.ToString("F0") + ")</color>";
        }
        else if (roubAtkModifier < 0)
        {
            textRoubATK.text = "<color=#FF0000>" + roub.Attack.ToString("F0") + "(" + roubAtkModifier.ToString("F0") + ")</color>";
        }
        else
        {
            textRoubATK.text = roub.Attack.ToString("F0");
        }

        // 3.ACC
        if (roubAccModifier > 0)
        {
            textRoubACC.text = "<color=#00FF00>" + roub.Accuracy.ToString("F0") + "(+" + roubAccModifier.ToString("F0") + ")</color>";
        }
        else if (roubAccModifier < 0)
        {
            textRoubACC.text = "<color=#FF0000>" + roub.Accuracy.ToString("F0") + "(" + roubAccModifier.ToString("F0") + ")</color>";
        }
        else
        {
            textRoubACC.text = roub.Accuracy.ToString("F0");
        }

        // 4.MISC
        textRoubMiscStats.text = "None";

        // The misc text defaults to None and is replaced only when a weapon is equipped.
        if (book != null)
        {
            float critChanceMod = roub.CritMod;

            var buffContents = roub.Weapon.attribute;

            float increasedXPModifier = 0;
            float increasedGoldModifier = 0;
            float bondingChangeModifier = 0;

            for (int i = 0; i < buffContents.Count; i++)
            {
                if (buffContents[i].attribute == AttributeType.Experince)
                {
                    increasedXPModifier = buffContents[i].value;
                }

                if (buffContents[i].attribute == AttributeType.GoldIncrease)
                {
                    increasedGoldModifier = buffContents[i].value;
                }

                if (buffContents[i].attribute == AttributeType.BondChance)
                {
                    bondingChangeModifier = buffContents[i].value;
                }
            }

            string critChanceStr = string.Empty;
            string xpStr = string.Empty;
            string goldStr = string.Empty;
            string bondChanceStr = string.Empty;
            textRoubMiscStats.text = string.Empty;

            // CRIT CHANCE
            if (!Mathf.Approximately(critChanceMod, 0))
            {
                string sign = critChanceMod > 0 ? "+" + (critChanceMod * 100f).ToString() : (critChanceMod * 100f).ToString();
                critChanceStr = "Critical chance " + sign + "%\n";
            }

            // Increased XP
            if (!Mathf.Approximately(increasedXPModifier, 0))
            {
                string sign = increasedXPModifier > 0 ? "+" + increasedXPModifier.ToString() : increasedXPModifier.ToString();
                xpStr = "Experience gained " + sign + "%\n";
            }

            // Increased Gold
            if (!Mathf.Approximately(increasedGoldModifier, 0))
            {
                string sign = increasedGoldModifier > 0 ? "+" + increasedGoldModifier.ToString() : increasedGoldModifier.ToString();
                goldStr = "Gold gained " + sign + "%\n";
            }

            // Bonding Chance
            if (!Mathf.Approximately(bondingChangeModifier, 0))
            {
                string sign = bondingChangeModifier > 0 ? "+" + bondingChangeModifier.ToString() : bondingChangeModifier.ToString();
                bondChanceStr = "Bonding Chance " + sign + "%\n";
            }

            string miscContents = critChanceStr + xpStr + goldStr + bondChanceStr;
            if (string.IsNullOrEmpty(miscContents))
            {
                textRoubMiscStats.text = "None";
            }
            else
            {
                textRoubMiscStats.text = miscContents;
            }
        }
    }


    /// <summary>
    /// Clears every right-panel and center display field, then fills them from the item when both a
    /// handler and an item are given, or when force is set. Force lets the tutorial show an item
    /// without a touch handler, but selectedItem must still be non-null in that case.
    /// </summary>
    public void ShowItemInfoOnRightPanel(MonoBehaviour touchHandler, SOItem selectedItem, bool force = false)
    {
        // Reset Item RHS
        itemTypeHeaderIcon.sprite = null;
        itemTypeHeaderIcon.color = Vector4.zero;
        itemTypeHeaderText.text = string.Empty;

        itemPic.sprite = null;
        itemPic.color = Vector4.zero;
        itemBG.color = Vector4.zero;
        itemFrame.color = Vector4.zero;

        textItemName.text = string.Empty;
        textItemDesc.text = string.Empty;

        sellPriceGO.SetActive(false);

        textPriceGraphite.text = string.Empty;
        textPriceBuckyballs.text = string.Empty;
        textPriceDiamond.text = string.Empty;

        imgBigOrbDisplay.color = Vector4.zero;
        imgBigCardDisplay.color = Vector4.zero;

        imgBigIngredientDisplay.color = Vector4.zero;
        imgBigApparatusDisplay.color = Vector4.zero;
        txtDisplayedOrbName.text = string.Empty;
        txtDisplayedCardName.text = string.Empty;
        txtDisplayedIngredientName.text = string.Empty;
        txtDisplayedApparatusName.text = string.Empty;

        if ((touchHandler == null || selectedItem == null) && force == false)
        {
            return;
        }
        
        UnityEngine.UI.Image centerBigSprite = null;
        TextMeshProUGUI centerBigText = null;
        
        // The type is matched exactly, so a subclass of these item types gets no header sprite or
        // text and no center display.
        var selectedItemType = selectedItem.GetType();

        if (selectedItemType == typeof(PotionItem))
        {
            itemTypeHeaderIcon.sprite = Resources.Load<Sprite>("UI/Inventory/Tab_Icon_Potion");
            itemTypeHeaderText.text = "Potion";
        }
        else if (selectedItemType == typeof(EquipmentItem))
        {
            itemTypeHeaderIcon.sprite = Resources.Load<Sprite>("UI/Inventory/Tab_Icon_Book");
            itemTypeHeaderText.text = "Book";
        }
        else if (selectedItemType == typeof(OrbItem))
        {
            itemTypeHeaderIcon.sprite = Resources.Load<Sprite>("UI/Inventory/Tab_Icon_Orb");
            itemTypeHeaderText.text = "Orb";
            centerBigSprite = imgBigOrbDisplay;
            centerBigText = txtDisplayedOrbName;
        }
        else if (selectedItemType == typeof(CardItem))
        {
            itemTypeHeaderIcon.sprite = Resources.Load<Sprite>("UI/Inventory/Tab_Icon_Card");
            itemTypeHeaderText.text = "Card";
            centerBigSprite = imgBigCardDisplay;
            centerBigText = txtDisplayedCardName;
        }
        else if (selectedItemType == typeof(IngredientItem))
        {
            itemTypeHeaderIcon.sprite = Resources.Load<Sprite>("UI/Inventory/Tab_Icon_Ingredient");
            itemTypeHeaderText.text = "Ingredient";
            centerBigSprite = imgBigIngredientDisplay;
            centerBigText = txtDisplayedIngredientName;
        }
        else if (selectedItemType == typeof(ApparatusItem))
        {
            itemTypeHeaderIcon.sprite = Resources.Load<Sprite>("UI/Inventory/Tab_Icon_Apparatus");
            itemTypeHeaderText.text = "Apparatus";
            centerBigSprite = imgBigApparatusDisplay;
            centerBigText = txtDisplayedApparatusName;
        }
        
        // Enable Item RHS
        itemTypeHeaderIcon.color = Vector4.one;

        // The right-panel sprites are taken directly, while the center display below is loaded by
        // coroutine.
        itemPic.sprite = selectedItem.GetItemSpriteFull();
        itemPic.color = Vector4.one;
        itemBG.sprite = selectedItem.GetItemBG();
        itemBG.color = Vector4.one;
        itemFrame.color = Vector4.one;

        textItemName.text = selectedItem.GetItemName();
        textItemDesc.text = selectedItem.GetItemDescription();
        // Sets up the sell flow for this item and hides the potion use button.
        ShowSellButton(true, selectedItem);

        Currency sellPrice = selectedItem.itemPrice.sellPrice;

        textPriceGraphite.text = sellPrice.graphite.ToString("D2");
        textPriceBuckyballs.text = sellPrice.buckyballs.ToString("D2");
        textPriceDiamond.text = sellPrice.diamonds.ToString("D2");
        
        // Re-Calc sellPrice Top-Left differently due to different content length
        textItemDesc.ForceMeshUpdate();
        // The description is meshed first, so its preferred height reflects this item's text. The
        // sell price sits 6 below the description's bottom: a description at y -200 with height
        // 100 puts it at -306, and the sell button goes 78 lower, at -384.
        float preferredHeight = textItemDesc.GetPreferredValues().y;
        var sellPriceRectTransfrom = sellPriceGO.GetComponent<RectTransform>();
        var actualPos = new Vector2(112, textItemDesc.rectTransform.anchoredPosition.y - preferredHeight - 6.0f);
        sellPriceRectTransfrom.anchoredPosition = actualPos;

        var btnSellRectTransfrom = btnSellGO.GetComponent<RectTransform>();
        btnSellRectTransfrom.anchoredPosition = new Vector2(91, sellPriceRectTransfrom.anchoredPosition.y - 78);
        // panelBackgroundFrame Adjustment for overflowed text
        float addHeight = Mathf.Max(0, preferredHeight - 370);
        // The frame grows by however much the description exceeds 370. A height of 450 adds 80 for
        // 1045; shorter text keeps 965.
        panelBackgroundFrame.sizeDelta = new Vector2(340, 965 + addHeight);
        panelBackgroundFrame.anchoredPosition = new Vector2(5, 0);

        // Only orb, card, ingredient and apparatus items set a center display. Potions and books
        // leave these references null.
        if(centerBigSprite)
        {
            StartCoroutine(selectedItem.LoadAsyncItemSpriteFull((itemSpriteFull) => 
            {
                if(itemSpriteFull)
                {
                    centerBigSprite.sprite = itemSpriteFull;
                 	centerBigSprite.color = Vector4.one;
                }
            }));
        }
        if(centerBigText)
        {
            centerBigText.text = selectedItem.GetItemName();
        }
    }

    /// <summary>
    /// Always hides the use button first. It comes back only for a slot index from 0 to 4 whose
    /// potion has HP as its first attribute, and then only when showButton is true. Callers pass -1
    /// just to hide it.
    /// </summary>
    public void ShowPotionUseButton(bool showButton, int slotIndex)
    {
        btnPotionUseGO.gameObject.SetActive(false);
        if (slotIndex < 0 || slotIndex >= 5)
        {
            return;
        }

        var roub = PartyManager.shared().GetRoubStatistic();
        var potionSlot = roub.GetPotionAtIndex(slotIndex);
        var potionItem = potionSlot.SOItem as PotionItem;
        if (potionItem.attribute[0].attribute != AttributeType.Hp)
        {
            return;
        }

        textItemDesc.ForceMeshUpdate();
        float preferredHeight = textItemDesc.GetPreferredValues().y;
        var actualPos = new Vector2(91, textItemDesc.rectTransform.anchoredPosition.y - preferredHeight - 6.0f);

        btnPotionUseGO.GetComponent<RectTransform>().anchoredPosition = actualPos;
        btnPotionUseGO.gameObject.SetActive(showButton);
        btnPotionUseGO.GetComponent<UIPotionIndexCacher>().cachedPotIndex = slotIndex;
    }

    /// <summary>
    /// Uses the potion in the slot whose index was cached on the use button.
    /// </summary>
    public void UsePotion()
    {
        // Bring the Potion Off Slot
        var potIndex = btnPotionUseGO.GetComponent<UIPotionIndexCacher>().cachedPotIndex;

        // DestroyImmediate, unlike Destroy, makes the slot's item compare as null at once, which
        // the ring, name and button refresh below relies on within this call.
        DestroyImmediate(uiPotSlotEquipped[potIndex].item);

        // Reset
        ShowItemInfoOnRightPanel(null, null);

        // Use Potion    
        PartyManager.shared().GetRoubStatistic().Consume(PartyManager.shared().GetRoubStatistic().UsePotionSlotAtIndex(potIndex).SOItem as PotionItem);
        // The consumed potion comes from UsePotionSlotAtIndex, and RefillPotions runs after it has
        // been consumed.
        PartyManager.shared().GetRoubStatistic().RefillPotions();
        HideGoldRingsAndLocks();
        ShowPotionRemoveButton(null, false);
        ShowPotionsName();
        ShowPotionUseButton(false, -1);
    }

    #region POTION SELL
    /// <summary>
    /// Opens the sell window only after the potion-equipping tutorial state is met, and refuses
    /// when the selected item has no stock and is the equipped weapon. The slider range is the
    /// stock, starting at 1, or at 0 when the stock is 0.
    /// </summary>
    public void ShowSellConfirmationWindow()
    {
        if (EventStateController.shared().IsTutorialStateMeet(new TutorialState(TutorialType.Tutorial_PotionEquipping, true)) == false)
        {
            sellProhibitGO.SetActive(true);
            return;
        }

        // Check whether selected item quantity is 0? 
        var invItem = InventoryController.shared().GetItem(itemSupplier.item);
        var count = invItem.quantity;
        if (count <= 0 && itemSupplier.item == PartyManager.shared().GetRoubStatistic().weapon.SOItem)
        {
            sellProhibit_equippedGO.SetActive(true);
            return;
        }

        sellConfirmationWindowGO.SetActive(true);
        sellQtySlider.maxValue = count;
        sellQtySlider.value = Mathf.Min(count, 1);

        // Called directly so the quantity and total texts match the new slider value.
        OnChangeSellQuantity(sellQtySlider);
    }

    /// <summary>
    /// The slider value is cut to an int and stored as the sell amount. Totals are the unit sell
    /// price times that amount, so 15 graphite times 3 shows 45.
    /// </summary>
    public void OnChangeSellQuantity(Slider slider)
    {
        var quantity = (int)slider.value;

        textQuantityToSell.text = quantity.ToString();

        // The supplier's amount follows the slider, so ConfirmSell sells the quantity shown.
        itemSupplier.amount = quantity;

        if (itemSupplier.item != null)
        {
            Currency currency = itemSupplier.item.itemPrice.sellPrice;
            Currency totalCost = currency * quantity;
            textSellConfPriceGraphite.text = totalCost.graphite.ToString();
            textSellConfPriceBuckyballs.text = totalCost.buckyballs.ToString();
            textSellConfPriceDiamond.text = totalCost.diamonds.ToString();
        }
    }

    /// <summary>
    /// The slider keeps its value within its minimum and maximum, so a step past either end changes
    /// nothing.
    /// </summary>
    public void ChangeSellQuantityBy(int quantity)
    {
        sellQtySlider.value += quantity;
    }

    /// <summary>
    /// Picks the inventory list and slot cache that match the sold item's exact type, then sells
    /// through itemSupplier. It copies the new quantities into slots whose item object name matches
    /// an inventory entry's name, and makes those slots' layers opaque. For potions and books the
    /// tap selection and markers are cleared first.
    /// </summary>
    public void ConfirmSell()
    {
        System.Collections.Generic.List<InventoryItem> iis = null;
        UISlotInventory[] uiis = null;

        if (itemSupplier.item.GetType() == typeof(PotionItem))
        {
            iis = InventoryController.shared().PotionItem;
            uiis = uiPotSlotInventory;

            UIPotionDragHandler.tapSelectedPotion = null;
            HighlightAvailablePotionSpot(null);
        }
        else if (itemSupplier.item.GetType() == typeof(EquipmentItem))
        {
            iis = InventoryController.shared().EquipmentItems;
            uiis = uiWeapSlotInventory;

            UIBookDragHandler.tapSelectedBook = null;
            HighlightAvailableBookSpot(null);
        }
        else if (itemSupplier.item.GetType() == typeof(OrbItem))
        {
            iis = InventoryController.shared().OrbItems;
            uiis = uiOrbSlotInventory;
        }
        else if (itemSupplier.item.GetType() == typeof(CardItem))
        {
            iis = InventoryController.shared().CardItems;
            uiis = uiCardSlotInventory;
        }
        else if (itemSupplier.item.GetType() == typeof(IngredientItem))
        {
            iis = InventoryController.shared().CategoryIngredientItems;
            uiis = uiIngredientSlotInventory;
        }
        else if (itemSupplier.item.GetType() == typeof(ApparatusItem))
        {
            iis = InventoryController.shared().CategoryApparatusItems;
            uiis = uiApparatusSlotInventory;
        }

        // The item is kept in a local before SellItem, so its remaining quantity can be read
        // afterwards.
        var currItem = itemSupplier.item;

        // Reduce Amount
        itemSupplier.SellItem();

        // Check if amount is 0; erase soPotionItem == null
        int numleft = InventoryController.shared().GetItemQty( currItem );

        AudioClip coinSellSE = (AudioClip)Resources.Load ("SFX/UI/SE75_UI_Coins_Clinking");
        AudioController.shared ().PlayClipAtPoint(coinSellSE, Vector3.zero);

        sellConfirmationWindowGO.SetActive(false);

        // Update UISlotInventory
        for (int i = 0; i < uiis.Length; i++)
        {
            for (int j = 0; j < iis.Count; j++)
            {
                // Matching compares every slot with every entry by name, so each slot whose name
                // matches gets that entry's quantity.
                if (uiis[i].item.name == iis[j].SOItem.GetItemName())
                {
                    uiis[i].StackedQuantity = iis[j].quantity;
                    uiis[i].TxtStackedQty.text = iis[j].quantity.ToString();
                    
                    UIBookDragHandler.tapSelectedBook = null;
                    var item = uiis[i].item.transform;

                    var itemBG = item.FindChild("Background").GetComponent<Image>();
                    var itemPic = item.FindChild("ItemPic").GetComponent<Image>();
                    var itemFrame = item.FindChild("Frame").GetComponent<Image>();

                    itemBG.color = Vector4.one;
                    itemPic.color = Vector4.one;
                    itemFrame.color = Vector4.one;
                }
            }
        }

        // With nothing left, the right panel and sell button are cleared.
        if (numleft == 0)
        {
            ShowItemInfoOnRightPanel(null, null);
            btnSellGO.SetActive(false);
        }

        UpdatePlayerCurrency();
    }

    /// <summary>
    /// With an item, sets the sell-price panel to showButton. If stock is positive, it shows the
    /// sell button and loads itemSupplier and the slider with the full stock and a starting value
    /// of 1; with no stock the sell button keeps its state. Without an item, both the price panel
    /// and the sell button are hidden.
    /// </summary>
    public void ShowSellButton(bool showButton, SOItem soItem)
    {
        if (soItem != null)
        {
            sellPriceGO.SetActive(showButton);
            var itemQty = InventoryController.shared().GetItem(soItem).quantity;
            if (itemQty > 0)
            {
                btnSellGO.SetActive(showButton);

                itemSupplier.item = soItem;
                itemSupplier.amount = itemQty;

                sellQtySlider.maxValue = itemQty;
                sellQtySlider.value = 1;

                OnChangeSellQuantity(sellQtySlider);
            }

            // The potion use button is hidden whenever an item is passed here. ShowPotionUseButton
            // can show it again afterwards.
            ShowPotionUseButton(false, -1);
        }
        else
        {
            sellPriceGO.SetActive(false);
            btnSellGO.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Hides the markers on those of the five potion slots that are empty. Occupied slots are left
    /// as they are.
    /// </summary>
    public void HideGoldRingsAndLocks()
    {
        for (int i = 0; i < 5; i++)
        {
            if (uiPotSlotEquipped[i].item == null)
            {
                uiPotSlotEquipped[i].ShowGoldRingAndLock(false);
            }
        }
    }

    #endregion

    #endregion

    #region EXIT INVENTORY BTN

    /// <summary>
    /// Switches every tab toggle off so the next OnEnable starts from the default tab, then
    /// deactivates the parent object, which disables this component and runs OnDisable.
    /// </summary>
    public void ExitInventory()
    {
        AudioClip closeInvSE = (AudioClip)Resources.Load ("SFX/UI/SE67_UI_Menu&Popup_Close");
        if (AudioController.shared () != null)
            AudioController.shared ().PlayClipAtPoint (closeInvSE, Vector3.zero);

        itemTabToggleGroup.SetAllTogglesOff();

        transform.parent.gameObject.SetActive(false);
    }
    #endregion

    #region TUTORIAL

    /// <summary>
    /// Shows a random non-quest item using force, so no touch handler is needed, and then starts
    /// the tutorial.
    /// </summary>
    public void TutorialButtonOnClick()
    {
        // display item on tutorial panel
        var invItems = InventoryController.shared().NonQuestItems;
        if (invItems.Count > 0)
        {
            ShowItemInfoOnRightPanel(null, invItems.Random().SOItem, true);
        }

        tutorialFrame.GetComponent<TutorialMenuController>().StartTutorial();
    }

    /// <summary>
    /// Requires the potion tab to be built with at least one slot.
    /// </summary>
    public void SelectFirstPotion()
    {
        uiPotSlotInventory[0].item.GetComponent<UIPotionDragHandler>().RespondToClick();
    }

    public void SelectPotionTab()
    {
        ViewPotionWindow();
    }

    /// <summary>
    /// Slots 1 to 3 map to indices 0 to 2 of the equipped array.
    /// </summary>
    public void SelectPotionSlot1()
    {
        uiPotSlotEquipped[0].AssignSelectedPotionToHere();
    }

    public void SelectPotionSlot2()
    {
        uiPotSlotEquipped[1].AssignSelectedPotionToHere();
    }

    public void SelectPotionSlot3()
    {
        uiPotSlotEquipped[2].AssignSelectedPotionToHere();
    }

    #endregion

    #region ANDROID BACK BUTTON EVENT

    /// <summary>
    /// Returns true when the inventory was closed, and false when the press closed a popup, ended
    /// the tutorial or went back a tab. The checks run in order: force close, then the sell window,
    /// then the tutorial, then tab history.
    /// </summary>
    public override bool AndroidBackOnClick(bool forceClose = false)
    {
        base.AndroidBackOnClick(forceClose);

        //Cases:
        //	1. Popup Window is opened   -> disable current window
        //	2. Multi-Tab is opened      -> open Last Tab
        //  3. Inventory is open but it's the only tab   -> Close Inventory
        if(forceClose)
        {
            ExitInventory();
            return true;
        }

        // An open sell window is closed and the press is used up, leaving the tab unchanged.
        if(sellConfirmationWindowGO.activeSelf)
        {
            sellConfirmationWindowGO.SetActive(false);
            return false;
        }

        if(tutorialFrame.GetComponent<TutorialMenuController>().IsOnTutorial())
        {
            tutorialFrame.GetComponent<TutorialMenuController>().EndTutorial();
            return false;
        }

        // Going back needs at least two history entries. The current tab is removed and the
        // previous toggle is switched on.
        if(historyTab.Count > 1)
        {
            historyTab.RemoveAt(historyTab.Count-1);
            historyTab[historyTab.Count-1].isOn = true;
            // The previous entry is removed as well. ViewTab appends the tab it switches to, so if
            // switching the toggle on runs ViewTab, the entry is added back once rather than
            // twice.
            historyTab.RemoveAt(historyTab.Count-1);
            return false;
        }

        ExitInventory();
        return true;
    }

    #endregion
}
