/*
 * Runs the apparatus tracing menu. On enable it rebuilds the inventory grid from the apparatus
 * shop list, with a tap handler on each slot button that reports back here. A tap fills the right
 * pane with the item's details and owned count, and stores the item in the tracing supplier. Trace
 * loads the tracing scene additively and hides this canvas until LineTracingManager raises its
 * destroy event; then the canvas returns, the count refreshes, and achievement and tutorial hooks
 * fire. Mob patrols pause while the menu is enabled.
 */
using UnityEngine;
using Alriria.Core;
using Alriria.Core.Data;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using Alriria.ChemQuest.Minigame;
using UnityEngine.EventSystems;
using System.Collections;
using Alriria.ChemQuest;

public class UIApparatusTracingManager : BaseUIMenuManager, IUIManager 
{
	/// <summary>
	/// This object must carry a RectTransform and a GridLayoutGroup, which PopulateInventory reads
	/// to size the scrolling content.
	/// </summary>
	public Transform transInventorySlots;
	/// <summary>
	/// ShowTraceButton writes the selected apparatus here, and Trace reads its tracing object.
	/// </summary>
	public TracingSupplier tracingSupplier;
	public GameObject btnTraceGO;
	public GameObject centralPanelGO;
	public GameObject rightPanelGO;
	/// <summary>
	/// PopulateInventory fills one entry per shop list position. Positions holding a null item stay
	/// null, so indices match the shop list.
	/// </summary>
	private UISlotInventory[] uiItemSlotInventory;

	//Item Detail
	public Image itemPic;
	public Image itemBG;
	public Image itemFrame;
	public TextMeshProUGUI textItemName;
	public TextMeshProUGUI textItemDesc;
	public Image apparatusOutline;
	/// <summary>
	/// The last tapped apparatus, kept so the owned count can be redrawn after a tracing scene
	/// closes.
	/// </summary>
	private SOItem currentItem;
	public GameObject tutorialFrame;

	GPGRepository gpgRepository = new GPGRepository();

	void OnEnable () 
	{
		AudioClip show = Resources.Load<AudioClip>("SFX/UI/SE66_UI_Menu&Popup_Opened");
		SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(show, Vector3.zero);

		// Clears the slots built by the previous opening, so reopening the menu does not stack
		// duplicate slots.
		DepopulateItemsInLeftPanel();
		string path = "ApparatusShopItems";
		SOShopItems doItems = Resources.Load<SOShopItems> ("GameAsset/ShopList/" + path);

		// Each button gets a UITracingTapHandler, which routes taps back to ShowTraceButton and
		// UpdateInformation.
		PopulateInventory<UITracingTapHandler>(doItems.itemList, ref uiItemSlotInventory);

        // Patrols stay paused while the menu is open, and OnDisable resumes them.
        if (SingletonMonoBehaviour<MobsManager>.shared())
        {
            SingletonMonoBehaviour<MobsManager>.shared().PauseAllPatrol();
        }

		if (SingletonMonoBehaviour<TutorialController>.shared() != null) {
			SingletonMonoBehaviour<TutorialController>.shared().TriggerTutorial(TutorialType.Tutorial_ApparatusTracing1);
		}

		if (SingletonMonoBehaviour<UIGeneralManager>.shared() != null) {
			SingletonMonoBehaviour<UIGeneralManager>.shared().activeWindow = this;
		}
	}    

	void OnDisable() 
	{
		// Resume all patrol
		if (SingletonMonoBehaviour<MobsManager>.shared())
		{
			SingletonMonoBehaviour<MobsManager>.shared().ContinueAllPatrol();
		}
	}

	private SOItem[] PopulateInventory<T>(System.Collections.Generic.List<SOItem> shopItems, ref UISlotInventory[] invSlot) where T : MonoBehaviour
	{
		RectTransform rectContainer = transInventorySlots.GetComponent<RectTransform>();

		GridLayoutGroup glInventory = transInventorySlots.GetComponent<GridLayoutGroup>();
		Rect rectContainerSize = rectContainer.rect;

		// Row height is cell height plus vertical spacing; casting to int drops any fraction.
		int cellHeight = (int)(glInventory.cellSize.y + glInventory.spacing.y);
		// Counts two items per row. For example, with cells of 150 and spacing of 10, seven items
		// need ceil(7/2) = 4 rows, so 4 * 160 = 640, which the next step raises to the 970
		// minimum.
		int sizeY = cellHeight * Mathf.CeilToInt((float)shopItems.Count / 2);

		int minHeight = 970;

		rectContainer.sizeDelta = new Vector2(rectContainerSize.width, Mathf.Max(sizeY, minHeight));
		// Resets the content offset so a previous scroll does not carry over into the new list.
		rectContainer.anchoredPosition = Vector2.zero;

		invSlot 		= new UISlotInventory[shopItems.Count];
		SOItem[] items 	= new SOItem[shopItems.Count];

		for (int i = 0; i < shopItems.Count; i++)
		{
			// A null entry is skipped but still uses its index, which leaves a gap in both arrays.
			if (shopItems[i] == null)
				continue;

			GameObject invPrefab 	= Instantiate(Resources.Load("Prefabs/UI/Generic/SlotInventory")) as GameObject;
			// The index is zero-padded to two digits, so index 3 gives InvSlot03.
			invPrefab.name 			= "InvSlot" + i.ToString ("D2");
			// SetParent without a worldPositionStays argument keeps the world transform, which is
			// why position and scale are reset just below.
			invPrefab.transform.SetParent(transInventorySlots);

			RectTransform rectItemSlot = invPrefab.GetComponent<RectTransform>();
			rectItemSlot.anchoredPosition = Vector3.zero;
			rectItemSlot.localScale = Vector3.one;

			invSlot[i] = invPrefab.GetComponent<UISlotInventory>();
			items[i] = shopItems[i];
			// Every slot is given a quantity of 1.
			this.CreateItemButton<T>(invSlot[i], shopItems[i], 1);
		}

		return items;
	}	
	
    /// <summary>
    /// Builds a button under the slot's item transform and adds a handler of type T to it. Three
    /// child images follow: background, item picture and frame, in that sibling order, so each
    /// later one draws on top. Each image starts fully transparent and turns opaque once its
    /// coroutine delivers a sprite.
    /// </summary>
    private void CreateItemButton<T>(UISlotInventory uiInvSlot, SOItem soItem, int quantity) where T : MonoBehaviour
    {
        GameObject gOBtn = new GameObject(soItem.GetItemName());

        gOBtn.transform.SetParent(uiInvSlot.ItemTransform);

        RectTransform rectBtn       = gOBtn.AddComponent<RectTransform>();
        rectBtn.localPosition       = Vector3.zero;
        rectBtn.localScale          = Vector3.one;

        CanvasGroup canvasItem      = gOBtn.AddComponent<CanvasGroup>();
        Image btnImage              = gOBtn.AddComponent<Image>();
        // Zero alpha keeps the button image invisible, while it can still receive clicks.
        btnImage.color              = new Vector4(1, 1, 1, 0);

        // T must implement IUITouchHandler; otherwise the as cast gives null.
        IUITouchHandler itmBtnUITouchHandler = gOBtn.AddComponent<T>() as IUITouchHandler;
        itmBtnUITouchHandler.SetSO(soItem);
        itmBtnUITouchHandler.SetUIManager(this);

        Button btn                  = gOBtn.AddComponent<Button>();

        // A click forwards to the handler's RespondToClick, which calls back into this manager.
        btn.onClick.AddListener(() => 
        {
            itmBtnUITouchHandler.RespondToClick(); 
        });

        uiInvSlot.StackedQuantity = quantity;
        uiInvSlot.TxtStackedQty.text = uiInvSlot.StackedQuantity.ToString();

        uiInvSlot.GetComponentInChildren<ToolTip>().toolTipText = soItem.GetItemName();
        // The quantity text is written but then hidden, so the slot shows no count.
        uiInvSlot.TxtStackedQty.enabled = false;

        GameObject bgObj            = new GameObject("Background");
        bgObj.layer                 = LayerMask.NameToLayer("UI");
        bgObj.transform.SetParent(gOBtn.transform);

        RectTransform rectBg        = bgObj.AddComponent<RectTransform>();
        rectBg.sizeDelta            = new Vector2(160, 160);
        rectBg.localPosition        = Vector3.zero;
        rectBg.localScale           = Vector3.one;

        Image bgImage               = bgObj.AddComponent<Image>();
        bgImage.color               = Vector4.zero;

        // The callback checks that the image still exists, because a rebuild can destroy the slot
        // before loading finishes.
        StartCoroutine(soItem.LoadAsyncItemBG((bgSprite) =>
        {
            if (bgImage)
            {
                bgImage.sprite          = bgSprite;
                bgImage.color           = Vector4.one;
            }
        }));

        GameObject itemPicObj       = new GameObject("ItemPic");
        itemPicObj.layer            = LayerMask.NameToLayer("UI");
        itemPicObj.transform.SetParent(gOBtn.transform);

        RectTransform rectItemPic   = itemPicObj.AddComponent<RectTransform>();
        rectItemPic.sizeDelta       = new Vector2(140, 140);
        rectItemPic.localPosition   = Vector3.zero;
        rectItemPic.localScale      = Vector3.one;

        Image itemPicImage          = itemPicObj.AddComponent<Image>();
        itemPicImage.color          = Vector4.zero;

        StartCoroutine(soItem.LoadAsyncItemSpriteFull((itemSprite) =>
        {
            if (itemPicImage)
            {
                itemPicImage.sprite     = itemSprite;
                itemPicImage.color      = Vector4.one;
            }
        }));

        GameObject frameObj         = new GameObject("Frame");
        frameObj.layer              = LayerMask.NameToLayer("UI");
        frameObj.transform.SetParent(gOBtn.transform);

        RectTransform rectFrame     = frameObj.AddComponent<RectTransform>();
        rectFrame.sizeDelta         = new Vector2(160, 160);
        rectFrame.localPosition     = Vector3.zero;
        rectFrame.localScale        = Vector3.one;

        Image frameImage            = frameObj.AddComponent<Image>();
        frameImage.color            = Vector4.zero;

        StartCoroutine(soItem.LoadAsyncItemFrame((frameSprite) =>
        {
            if (frameSprite)
            {
                frameImage.sprite       = frameSprite;
                frameImage.color        = Vector4.one;
            }
        }));
    }

    /// <summary>
    /// Redraws the pane for the remembered item so the owned count reflects the finished trace.
    /// </summary>
    private void UpdateCurrentItemQuantity()
    {
        ShowItemInfoOnRightPane(null, currentItem as ApparatusItem);
    }

    #region Right Pane Methods
    /// <summary>
    /// Called by the tap handler to remember the item, fill the right pane and load the item's
    /// outline.
    /// </summary>
    public void UpdateInformation(MonoBehaviour touchHandler, ApparatusItem tappedSO)
    {
        currentItem = tappedSO;
        ShowItemInfoOnRightPane(touchHandler, tappedSO);
        ShowApparatusOutline(tappedSO);
    }

    /// <summary>
    /// Blanks every field first, then refills them from tappedSO. Unlike ShowApparatusOutline, this
    /// method reads tappedSO without a null check.
    /// </summary>
    private void ShowItemInfoOnRightPane(MonoBehaviour touchHandler, ApparatusItem tappedSO)
    {
        itemPic.sprite          = null;
        itemPic.color           = Vector4.zero;
        itemBG.color            = Vector4.zero;
        itemFrame.color         = Vector4.zero;
        textItemName.text       = string.Empty;
        textItemDesc.text       = string.Empty;
        // Any item whose details are shown also gets the trace button.
        btnTraceGO.SetActive(true);

        itemPic.sprite          = tappedSO.GetItemSpriteFull();
        itemPic.color           = Vector4.one;

        itemBG.sprite           = tappedSO.GetItemBG();
        itemBG.color            = Vector4.one;

        itemFrame.color         = Vector4.one;

        textItemName.text       = tappedSO.GetItemName();
        textItemDesc.text       = tappedSO.GetItemDescription();

		int itemQty = Singleton<InventoryController>.shared ().GetItemQty(tappedSO);

        // The owned quantity from the inventory controller is added as a second line under the
        // name.
        textItemName.text += "\nOwned : " + itemQty;   
    }

    private void ShowApparatusOutline(ApparatusItem tappedSO)
    {
        // Clears the old outline before the async load, so the previous item's outline does not
        // show while the new one loads.
        apparatusOutline.sprite = null;
        apparatusOutline.color = Vector4.zero;

        if (tappedSO == null)
            return;

        StartCoroutine(tappedSO.LoadAsyncApparatusSpriteOutline((spriteOutline) =>
        {
            apparatusOutline.sprite = spriteOutline;
            // SetNativeSize sizes the image to the sprite's own pixel size.
            apparatusOutline.SetNativeSize();
            apparatusOutline.color = Vector4.one;
        }));
    }
    #endregion

    #region Trace methods
    public void ShowTraceButton(bool showButton, SOItem soItem, UISlotInventory sourceSlot)
    {
        // When RespondToClick calls this with false and null, the button is hidden and the
        // supplier's item is cleared.
        btnTraceGO.SetActive(showButton);
        // The as cast gives null for items that are not ApparatusItem.
        tracingSupplier.apparatusItem = soItem as ApparatusItem;
    }

    public void Trace()
    {
        GameObject tracingObject = tracingSupplier.apparatusItem.tracingObject;
        DataManager.defaultManager.setObject("lineTracedObject", tracingObject);
		// Loading additively keeps this scene and this menu alive underneath the tracing scene.
		SceneManager.LoadScene("TRC - 2 - Tracing", LoadSceneMode.Additive);

        // LoadScene finishes on the next frame, so the coroutine waits one frame before looking up
        // the scene's LineTracingManager.
        StartCoroutine(SetDelegate());
    }

    IEnumerator SetDelegate() {
        yield return null;
        SingletonMonoBehaviour<LineTracingManager>.shared().OnDestroy += HandleOnDestroy;
		// Disabling only the canvas hides the menu without deactivating this object, so OnDisable
		// does not run and patrols stay paused.
		GetComponentInParent<Canvas>().enabled = false;

		EventSystem.current.SetSelectedGameObject(SingletonMonoBehaviour<LineTracingManager>.shared().gameObject);
		if (SingletonMonoBehaviour<UIGeneralManager>.shared() != null) {
			SingletonMonoBehaviour<UIGeneralManager>.shared().AnyLoadedWindowExist = true;
		}
    }

	void HandleOnDestroy(GameObject sender) {
		// Unsubscribing first means each tracing session runs this handler once.
		SingletonMonoBehaviour<LineTracingManager>.shared().OnDestroy -= HandleOnDestroy;
		GetComponentInParent<Canvas>().enabled = true;

		SingletonMonoBehaviour<UIGeneralManager>.shared().AnyLoadedWindowExist = false;
		// This call is to update the quantity of currently selected apparatus
		UpdateCurrentItemQuantity();
		// Each finished trace is reported both to AchievementController and to gpgRepository.
		AchievementController.TriggerTraceApparatus();
		gpgRepository.TriggerTraceApparatus();

		if (SingletonMonoBehaviour<TutorialController>.shared() != null) {
			// The third tracing tutorial is tried only when triggering the second one returns
			// false.
			if (SingletonMonoBehaviour<TutorialController>.shared().TriggerTutorial(TutorialType.Tutorial_ApparatusTracing2) == false) {
				SingletonMonoBehaviour<TutorialController>.shared().TriggerTutorial(TutorialType.Tutorial_ApparatusTracing3);
			}
		}
	}
    #endregion

    public void ExitApparatusTracing()
    {
		AudioClip show = Resources.Load<AudioClip>("SFX/UI/SE67_UI_Menu&Popup_Close");
		if (SingletonMonoBehaviour<AudioController>.shared() != null)
			SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(show, Vector3.zero);
        // Deactivating the parent also disables this component, so OnDisable runs and resumes
        // patrols.
        transform.parent.gameObject.SetActive(false);
    }

    private void DepopulateItemsInLeftPanel()
    {
        for (int i = transInventorySlots.childCount - 1; i >= 0; i--)
        {
            Destroy(transInventorySlots.GetChild(i).gameObject);
        }
    }

    // This method is to do with tutorial
    public void TutorialButtonOnClick () {
        tutorialFrame.GetComponent<TutorialMenuController>().StartTutorial();
    }

    // Below Methods are designed for tutorial to simulate the scenario. Dont remove.
    public void SelectTestTube () {
        // Slot index 10 follows the order of the ApparatusShopItems list, so reordering that list
        // changes which item gets selected.
        this.uiItemSlotInventory [10].item.GetComponent<UITracingTapHandler>().RespondToClick();
    }

    public void SelectCentrifuge () {
        // Index 2 depends on the same shop list order as SelectTestTube.
        this.uiItemSlotInventory [2].item.GetComponent<UITracingTapHandler>().RespondToClick();
    }

    public void SelectTrace () {
        Trace();
    }

    /// <summary>
    /// Returns true when the menu closes. Returns false when the back press only ended a running
    /// tutorial. forceClose closes the menu without checking the tutorial.
    /// </summary>
    public override bool AndroidBackOnClick(bool forceClose = false)
    {
        base.AndroidBackOnClick();

        if (forceClose)
        {
            this.ExitApparatusTracing();
            return true;
        }

        TutorialMenuController tutorial = this.tutorialFrame.GetComponent<TutorialMenuController>();
        if (tutorial.IsOnTutorial())
        {
            tutorial.EndTutorial();
            return false;
        }

        this.ExitApparatusTracing();
        return true;
    }
}
