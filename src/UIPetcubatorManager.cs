/*
 * Runs a crafting screen where the player drops a card and up to three orbs into slots and bonds
 * them into a new creature. When enabled it rebuilds both inventory grids from the inventory
 * controller, pauses mob patrols and registers itself as the active window; disabling it tears
 * everything down and resumes patrols. A bonding button checks the card's bonding type and
 * required orbs, then either loads an additive bonding scene and finishes through a destroy
 * callback, or shows a failure popup. Both outcomes clear the slots and write the stack quantities
 * shown in the grid back to the inventory.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Alriria.Core;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using TMPro;
using System;
using Holoville.HOTween;


public class UIPetcubatorManager : BaseUIMenuManager
{
    /// <summary>
    /// Reference to the inventory controller's card list; slot i of the two card arrays below is
    /// built from entry i.
    /// </summary>
    List<InventoryItem> cards;
    List<InventoryItem> orbs;
    /// <summary>
    /// Card slot components, first filled in list order and later replaced by a fresh lookup of the
    /// panel's children when an item is returned.
    /// </summary>
    UISlotInventory[] uiPetCardSlotInventory;
    CardItem[] cardItemInInventory;
    /// <summary>
    /// Orb slot components, kept the same way as the card slots; SaveOrbItems reads quantities from
    /// whatever this array holds at the time.
    /// </summary>
    UISlotInventory[] uiOrbSlotInventory;
    OrbItem[] orbItemInInventory;
    /// <summary>
    /// Parent of the card grid; it slides horizontally when the card inventory is shown or hidden.
    /// </summary>
    private RectTransform cardPanelParentRectTrans;

    public Transform transOrbsPanel, transCardsPanel;
    public UIPetCardInPetcubator cardSlotInPetcubator;
    /// <summary>
    /// Indexed 0 to 2; every loop over the crafting slots assumes at least three entries.
    /// </summary>
    public UIOrbSlotPetcubator[] orbSlotInPetcubator;
    public Image rightPaneCardDisplay;
    /// <summary>
    /// Right-pane orb displays, one per crafting slot, each with "Orb Icon" and "Orb Name"
    /// children.
    /// </summary>
    public RectTransform[] placedOrbRectTransform;
    public GameObject popupSuccess;
    public Image popupSuccessPetticleImage;
    public Image popupSuccessPetticleImageBackground;
    public TextMeshProUGUI popupSuccessPetticleName;
    public GameObject popupFailed;
    /// <summary>
    /// Source of the level roll; BondPetticle refuses to run while it is unassigned.
    /// </summary>
    public SOCraftingChance craftingChance;
    public GameObject tutorialFrame;

    void OnEnable()
    {
        AudioClip popupSound = Resources.Load<AudioClip>("SFX/UI/SE66_UI_Menu&Popup_Opened");
        if (AudioController.shared() != null) {
            AudioController.shared().PlayClipAtPoint(popupSound, Vector3.zero);
        }
        // Cached before any slide tween starts, because UpdateCardsPanelPos writes to it on every
        // tween update.
        cardPanelParentRectTrans = transCardsPanel.parent.GetComponent<RectTransform>();
        // Clears the right pane first, so a card or orb shown during the last session does not
        // stay visible.
        ShowCardOnRightPane(null);
        for (int i=0; i<3;i++)
        {
            ShowOrbOnRightPane(i,false,null,null);
        }
        PopulatePetticleCards();
        PopulateOrbs();
        transOrbsPanel.parent.SetAsFirstSibling(); // Ensure the buttons are on top of the overlay panel so that they can
                                                    // recieve click events
        transCardsPanel.parent.SetAsLastSibling();
        // Pause mobs' patrol so player wont get hit, during Petcubator open
        if (MobsManager.shared()) {
			MobsManager.shared().PauseAllPatrol();
		}

        if (TutorialController.shared() != null) {
            TutorialController.shared().TriggerTutorial(TutorialType.Tutorial_Petcubator_1);
        }

        if (UIGeneralManager.shared() != null) {
            UIGeneralManager.shared().activeWindow = this;
        }
    }
    //POPULATION OF ITEMS
    void PopulatePetticleCards()
    {
        // Destroy is deferred to the end of the frame, so old slots still exist while the new ones
        // are added in this frame.
        DepopulateCards();
        cards = InventoryController.shared().CardItems;

        RectTransform cardsPanelRectTrans = transCardsPanel.GetComponent<RectTransform>();
        GridLayoutGroup cardsGridLayoutGroup = transCardsPanel.GetComponent<GridLayoutGroup>();
        Rect allCardItem = cardsPanelRectTrans.rect;
        int cardHolderHeightWithSpacing = (int)(cardsGridLayoutGroup.cellSize.y + cardsGridLayoutGroup.spacing.y);
        // Two cards per row, rounded up. For example, a cell height of 200 plus spacing of 20
        // gives 220 per row; 5 cards need ceil(2.5) = 3 rows, which is 660, so the minimum of 970
        // is used. 11 cards need 6 rows, which is 1320.
        int requiredTotalHeight = cardHolderHeightWithSpacing * Mathf.CeilToInt(cards.Count / 2f); // number of row
        int standardHeight = 970; // minimum panel height
        cardsPanelRectTrans.sizeDelta = new Vector2(allCardItem.width, Mathf.Max(requiredTotalHeight, standardHeight));
        // Resets the scroll position to the top of the list each time the panel is rebuilt.
        cardsPanelRectTrans.anchoredPosition = Vector2.zero;

        uiPetCardSlotInventory = new UISlotInventory[cards.Count];
        cardItemInInventory = new CardItem[cards.Count];

        for (int i = 0; i < cards.Count; i++)
        {
            GameObject itemSlot = Instantiate(Resources.Load("Prefabs/UI/Generic/SlotInventory")) as GameObject;
            // The D2 format pads the index to two digits, so slot 3 is named PetCardSlot03.
            itemSlot.name = "PetCardSlot" + i.ToString("D2");
            itemSlot.transform.SetParent(transCardsPanel);
            RectTransform itemSlotRectTrans = itemSlot.GetComponent<RectTransform>();            
            itemSlotRectTrans.anchoredPosition = Vector3.zero;
            itemSlotRectTrans.localScale = Vector3.one;
            uiPetCardSlotInventory[i] = itemSlot.GetComponent<UISlotInventory>();
            cardItemInInventory[i] =  cards[i].SOItem as CardItem;

            // The stack quantity comes from the inventory entry, not from counting slots, so one
            // slot stands for a whole stack.
            CreatePetticleCardButton(uiPetCardSlotInventory[i], (cards[i].SOItem as CardItem), cards[i].quantity);
        }
    }

    void CreatePetticleCardButton(UISlotInventory assignedSlot, CardItem petCard, int quantity)
    {
        // The button object takes the item's name; AddBackCardToInventory finds the slot to refill
        // by comparing this name.
        GameObject itemGO = new GameObject(petCard.GetItemName());
        if (assignedSlot.ItemTransform == null) {
        }
        itemGO.transform.SetParent(assignedSlot.ItemTransform);
        RectTransform itemRect = itemGO.AddComponent<RectTransform>();
        itemRect.localPosition = Vector3.zero;
        itemRect.localScale = Vector3.one;
        itemGO.AddComponent<CanvasGroup>();
        // The fully transparent Image still acts as a raycast target, so the Button and the drag
        // handler get pointer events over the whole slot.
        Image img = itemGO.AddComponent<Image>();
        img.color = new Vector4(1f, 1f, 1f, 0f);
        UIPetCardDragHandler petCardBtnDragHandler = itemGO.AddComponent<UIPetCardDragHandler>();
        petCardBtnDragHandler.soCardItem = petCard;
        Button itemBtn = itemGO.AddComponent<Button>(); // Use a button instead of EventTrigger to respond to touch input
        itemBtn.onClick.AddListener(() => petCardBtnDragHandler.RespondToClick());
        //Quanitity
        assignedSlot.StackedQuantity = quantity;
        assignedSlot.TxtStackedQty.text = assignedSlot.StackedQuantity.ToString();
        // Tooltip here
        assignedSlot.GetComponentInChildren<ToolTip>().toolTipText = petCard.GetItemName();
        //Image Background
        GameObject bgGO = new GameObject("Background");
        bgGO.layer = LayerMask.NameToLayer("UI");
        bgGO.transform.SetParent(itemGO.transform);
        RectTransform bgRect = bgGO.AddComponent<RectTransform>();
        bgRect.sizeDelta = new Vector2(160, 160);
        bgRect.localPosition = Vector3.zero;
        bgRect.localScale = Vector3.one;
        Image bgImage = bgGO.AddComponent<Image>();
        // Each layer starts fully transparent and turns opaque white only when its sprite arrives,
        // so no empty white square shows while it loads.
        bgImage.color = Vector4.zero;
        StartCoroutine(petCard.LoadAsyncItemBG((bgSprite)=>{
            bgImage.sprite = bgSprite;
            bgImage.color = Vector4.one;
        }));
        //Image petPic
        GameObject petPicGO = new GameObject("ItemPic");
        petPicGO.layer = LayerMask.NameToLayer("UI");
        petPicGO.transform.SetParent(itemGO.transform);
        RectTransform petPicRect = petPicGO.AddComponent<RectTransform>();
        petPicRect.sizeDelta = new Vector2(160, 160);
        petPicRect.localPosition = Vector3.zero;
        petPicRect.localScale = Vector3.one;
        Image cardPicImage = petPicGO.AddComponent<Image>();
        cardPicImage.color = Vector4.zero;
        StartCoroutine(petCard.LoadAsyncItemSpriteThumbnail((cardSprite)=>{
            cardPicImage.sprite = cardSprite;
            cardPicImage.color = Vector4.one;
        }));
        //Image Frame
        GameObject frameGO = new GameObject("Frame");
        frameGO.layer = LayerMask.NameToLayer("UI");
        frameGO.transform.SetParent(itemGO.transform);
        RectTransform frameRect = frameGO.AddComponent<RectTransform>();
        frameRect.sizeDelta = new Vector2(160, 160);
        frameRect.localPosition = Vector3.zero;
        frameRect.localScale = Vector3.one;
        Image frameImage = frameGO.AddComponent<Image>();
        frameImage.color = Vector4.zero;
        StartCoroutine(petCard.LoadAsyncSlotFrame((frameSprite)=>{
            frameImage.sprite = frameSprite;
            frameImage.color = Vector4.one;
        }));
    }

    /// <summary>
    /// Mirrors PopulatePetticleCards for orbs, using the same grid sizing, slot prefab and
    /// two-per-row height calculation.
    /// </summary>
    void PopulateOrbs()
    {
        DepopulatePetticleOrbs();
        orbs = InventoryController.shared().OrbItems;
        
        RectTransform orbsPanelRectTrans = transOrbsPanel.GetComponent<RectTransform>();
        GridLayoutGroup orbsGridLayoutGroup = transOrbsPanel.GetComponent<GridLayoutGroup>();
        Rect allOrbItem = orbsPanelRectTrans.rect;
        int orbHolderHeightWithSpacing = (int)(orbsGridLayoutGroup.cellSize.y + orbsGridLayoutGroup.spacing.y);
        int requiredTotalHeight = orbHolderHeightWithSpacing * Mathf.CeilToInt(orbs.Count / 2f); // number of row
        int standardHeight = 970; // minimum panel height
        orbsPanelRectTrans.sizeDelta = new Vector2(allOrbItem.width, Mathf.Max(requiredTotalHeight, standardHeight));
        orbsPanelRectTrans.anchoredPosition = Vector2.zero;

        uiOrbSlotInventory = new UISlotInventory[orbs.Count];
        orbItemInInventory = new OrbItem[orbs.Count];
        
        for (int i = 0; i < orbs.Count; i++)
        {
            GameObject itemSlot = Instantiate(Resources.Load("Prefabs/UI/Generic/SlotInventory")) as GameObject;
            itemSlot.name = "OrbSlot" + i.ToString("D2");
            itemSlot.transform.SetParent(transOrbsPanel);
            RectTransform itemSlotRectTrans = itemSlot.GetComponent<RectTransform>();
            itemSlotRectTrans.anchoredPosition = Vector3.zero;
            itemSlotRectTrans.localScale = Vector3.one;
            uiOrbSlotInventory[i] = itemSlot.GetComponent<UISlotInventory>();
            orbItemInInventory[i] = orbs[i].SOItem as OrbItem;

            CreateOrbButton(uiOrbSlotInventory[i], orbs[i].SOItem as OrbItem, orbs[i].quantity);
        }
    }

    void CreateOrbButton(UISlotInventory assignedSlot, OrbItem orb, int quantity)
    {
        // The object is named after the orb, and AddBackOrbToInventory relies on that name.
        GameObject itemGO = new GameObject(orb.GetItemName());
        if (assignedSlot.ItemTransform == null) {
        }
        itemGO.transform.SetParent(assignedSlot.ItemTransform);
        RectTransform itemRect = itemGO.AddComponent<RectTransform>();
        itemRect.localPosition = Vector3.zero;
        itemRect.localScale = Vector3.one;
        itemGO.AddComponent<CanvasGroup>();
        Image img = itemGO.AddComponent<Image>();
        img.color = new Vector4(1f, 1f, 1f, 0f);
        UIOrbDragHandler orbBtnDragHandler = itemGO.AddComponent<UIOrbDragHandler>();
        orbBtnDragHandler.soOrbItem = orb;
        Button itemBtn = itemGO.AddComponent<Button>(); // Use a button instead of EventTrigger to respond to touch input
        itemBtn.onClick.AddListener(() => orbBtnDragHandler.RespondToClick());
        //Quanitity
        assignedSlot.StackedQuantity = quantity;
        assignedSlot.TxtStackedQty.text = assignedSlot.StackedQuantity.ToString();
        // Tooltip here
        assignedSlot.GetComponentInChildren<ToolTip>().toolTipText = orb.GetItemName();
        //Image Background
        GameObject bgGO = new GameObject("Background");
        bgGO.layer = LayerMask.NameToLayer("UI");
        bgGO.transform.SetParent(itemGO.transform);
        RectTransform bgRect = bgGO.AddComponent<RectTransform>();
        bgRect.sizeDelta = new Vector2(160, 160);
        bgRect.localPosition = Vector3.zero;
        bgRect.localScale = Vector3.one;
        Image bgImage = bgGO.AddComponent<Image>();
        bgImage.color = Vector4.zero;
        StartCoroutine(orb.LoadAsyncItemBG((bgSprite)=>{
            bgImage.sprite = bgSprite;
            bgImage.color = Vector4.one;
        }));
        //Image petPic
        GameObject petPicGO = new GameObject("ItemPic");
        petPicGO.layer = LayerMask.NameToLayer("UI");
        petPicGO.transform.SetParent(itemGO.transform);
        RectTransform petPicRect = petPicGO.AddComponent<RectTransform>();
        petPicRect.sizeDelta = new Vector2(160, 160);
        petPicRect.localPosition = Vector3.zero;
        petPicRect.localScale = Vector3.one;
        Image cardPicImage = petPicGO.AddComponent<Image>();
        cardPicImage.color = Vector4.zero;
        StartCoroutine(orb.LoadAsyncItemSpriteThumbnail((cardSprite)=>{
            cardPicImage.sprite = cardSprite;
            cardPicImage.color = Vector4.one;
        }));
        //Image Frame
        GameObject frameGO = new GameObject("Frame");
        frameGO.layer = LayerMask.NameToLayer("UI");
        frameGO.transform.SetParent(itemGO.transform);
        RectTransform frameRect = frameGO.AddComponent<RectTransform>();
        frameRect.sizeDelta = new Vector2(160, 160);
        frameRect.localPosition = Vector3.zero;
        frameRect.localScale = Vector3.one;
        Image frameImage = frameGO.AddComponent<Image>();
        frameImage.color = Vector4.zero;
        StartCoroutine(orb.LoadAsyncSlotFrame((frameSprite)=>{
            frameImage.sprite = frameSprite;
            frameImage.color = Vector4.one;
        }));
    }

    //SHOW PETTICLE CARD ON RIGHT PANE
    public void ShowCardOnRightPane(CardItem soCardItem)
    {
        rightPaneCardDisplay.color = (soCardItem == null) ? Vector4.zero : Vector4.one;
        rightPaneCardDisplay.sprite = (soCardItem == null) ? null : soCardItem.GetItemSpriteFull();
    }

    //Unlock allowed orb slot
    public void UnlockOrbSlot(List<OrbItem> orbsList)
    {
        for (int i = 0; i < 3; i++)
        {
            Sprite sprite = null;
            bool isLocked = false;

            if (orbsList == null || i >= orbsList.Count) {
                sprite = Resources.Load<Sprite>("UI/Petcubator/Petcubator_Slot_Closed");
                isLocked = true;
                orbSlotInPetcubator[i].orbShapeAllowed = OrbShape.Closed;
                // A slot being closed gives back any orb it holds; RemoveItem(true) is the
                // user-driven variant, unlike the false used when clearing after bonding.
                if (orbSlotInPetcubator[i].item) {
                    orbSlotInPetcubator[i].RemoveItem(true);
                }
            } else if (orbsList[i].orbShape == OrbShape.Triangle) {
                sprite = Resources.Load<Sprite>("UI/Petcubator/Petcubator_Slot_Triangle");
                orbSlotInPetcubator[i].orbShapeAllowed = OrbShape.Triangle;
            } else if (orbsList[i].orbShape == OrbShape.Oval) {
                sprite = Resources.Load<Sprite>("UI/Petcubator/Petcubator_Slot_Oval");
                orbSlotInPetcubator[i].orbShapeAllowed = OrbShape.Oval;
            }

            orbSlotInPetcubator[i].SetLock(isLocked);
            orbSlotInPetcubator[i].GetComponent<Image>().sprite = sprite;
        }
    }

    //----Add Back Cards
    public void AddBackCardToInventory(GameObject itemGO)
    {
        uiPetCardSlotInventory = null;
        // Rebuilds the array from the live hierarchy, so later saves see exactly the slots now
        // under the panel.
        uiPetCardSlotInventory = transCardsPanel.GetComponentsInChildren<UISlotInventory>();

        for (int i = 0; i < uiPetCardSlotInventory.Length; i++)
        {
            // Matches on GameObject name, which equals the item name, and only the first slot with
            // that name is incremented.
            if (uiPetCardSlotInventory[i].item.name == itemGO.name)
            {
                uiPetCardSlotInventory[i].IncreaseQuantity(1);
                break;
            }
        }
    }
    //----AddBackOrbs
    public void AddBackOrbToInventory(GameObject itemGO)
    {
        uiOrbSlotInventory = null;
        uiOrbSlotInventory = transOrbsPanel.GetComponentsInChildren<UISlotInventory>();

        for (int i = 0; i < uiOrbSlotInventory.Length; i++)
        {
            if (uiOrbSlotInventory[i].item.name == itemGO.name)
            {
                uiOrbSlotInventory[i].IncreaseQuantity(1);
                break;
            }
        }
    }
    //---- Use UpdateInformation for Cards
    public void UpdateInformationCard(UIPetCardInPetcubator recieverSlot, UISlotInventory sourceSlot, UIPetCardDragHandler cardBtnUIDragHandler)
    {
        ShowCardOnRightPane(cardBtnUIDragHandler.soCardItem);
        UnlockOrbSlot(cardBtnUIDragHandler.soCardItem.orbList);
        ShowCardInventory(false);
        Image cardPicImg = cardBtnUIDragHandler.transform.FindChild("ItemPic").GetComponent<Image>();
        StartCoroutine(cardBtnUIDragHandler.soCardItem.LoadAsyncItemSpriteFull((cardFullSprite)=>{
            cardPicImg.sprite = cardFullSprite;
        }));
        // The size and colour are set right away, while the full sprite replaces the thumbnail
        // later when its coroutine finishes.
        cardPicImg.GetComponent<RectTransform>().sizeDelta = new Vector2(320,320);
        cardPicImg.color = Vector4.one;

        // When the source stack still has units, its remaining button's three layers are set back
        // to opaque white.
        if (sourceSlot.StackedQuantity > 0)
        {
            sourceSlot.item.transform.FindChild("Background").GetComponent<Image>().color = Vector4.one;
            sourceSlot.item.transform.FindChild("ItemPic").GetComponent<Image>().color = Vector4.one;
            sourceSlot.item.transform.FindChild("Frame").GetComponent<Image>().color = Vector4.one;
        }
    }
    // Use UpdateInformation for Orbs
    public void UpdateInformationOrb(UIOrbSlotPetcubator recieverSlot, UISlotInventory sourceSlot, int slotIndex, UIOrbDragHandler orbBtnUIDragHandler)
    {
        //Image Show picture on slot
        Image orbPicImg = orbBtnUIDragHandler.transform.FindChild("ItemPic").GetComponent<Image>();
        orbPicImg.GetComponent<RectTransform>().sizeDelta = new Vector2(160, 160);
        orbPicImg.color = Vector4.one;
        ShowOrbOnRightPane(slotIndex, true, orbPicImg.sprite, orbBtnUIDragHandler.name);

        if (sourceSlot.StackedQuantity > 0)
        {
            sourceSlot.item.transform.FindChild("Background").GetComponent<Image>().color = Vector4.one;
            sourceSlot.item.transform.FindChild("ItemPic").GetComponent<Image>().color = Vector4.one;
            sourceSlot.item.transform.FindChild("Frame").GetComponent<Image>().color = Vector4.one;
        }
    }

    //Show The Petticle Card Inventory
    public void ShowCardInventory(bool showCardPanel)
    {
        if (showCardPanel){ // drag the rect-list to sliding in animation
            // iTween sends each interpolated float to UpdateCardsPanelPos by method name, so
            // renaming that method silently stops the slide.
            iTween.ValueTo(transCardsPanel.parent.gameObject, iTween.Hash("from", cardPanelParentRectTrans.anchoredPosition.x, "to", -941f, "time", 0.5f, "onupdatetarget", this.gameObject, "onupdate", "UpdateCardsPanelPos"));
        } else {
            iTween.ValueTo(transCardsPanel.parent.gameObject, iTween.Hash("from", cardPanelParentRectTrans.anchoredPosition.x, "to", -1347f, "time", 0.5f, "onupdatetarget", this.gameObject, "onupdate", "UpdateCardsPanelPos"));
        }
    }
    /// <summary>
    /// Only the x position changes; y and z are kept from the current position.
    /// </summary>
    private void UpdateCardsPanelPos(float value) {
        Vector3 pos = cardPanelParentRectTrans.anchoredPosition;
        cardPanelParentRectTrans.anchoredPosition = new Vector3(value, pos.y, pos.z);
    }
    //Show Info Panel for Orb
    public void ShowOrbOnRightPane(int index, bool showTheOrb, Sprite orbSprite = null, string orbName = null)
    {
        placedOrbRectTransform[index].gameObject.SetActive(showTheOrb);
        if (showTheOrb)
        {
            placedOrbRectTransform[index].Find("Orb Icon").GetComponent<Image>().sprite = orbSprite;
            placedOrbRectTransform[index].Find("Orb Name").GetComponent<TextMeshProUGUI>().text = orbName;
        }
    }
    // Petticle Bonding
    public void BondPetticle(int intBondingType)
    {
        if (craftingChance == null) {
            Debug.LogError("ERROR : Crafting chance has not been set.");
            return;
        }

        PetticleBondingType bondingType = (PetticleBondingType) intBondingType;
        GameObject cardInSlot = cardSlotInPetcubator.item;

        // With no card in the slot the press does nothing.
        if (cardInSlot == null) {
            return;
        }

        //Get bonding petticle
        CardItem pickedCard =  cardInSlot.GetComponent<UIPetCardDragHandler>().soCardItem;

        List<OrbItem> placedOrbs = new List<OrbItem>();
        // Collects orbs only from unlocked slots. If any unlocked slot is empty, the method
        // returns without bonding, rolling or clearing anything.
        for (int i = 0; i < 3; i++) 
        {
            // To force typecheck, skip locked slot
            if (orbSlotInPetcubator[i].isLocked) {
                continue;
            }

            GameObject orbInSlot = orbSlotInPetcubator[i].item;
            if (orbInSlot == null) {
                return;
            }

            OrbItem placedOrb = orbInSlot.GetComponent<UIOrbDragHandler>().soOrbItem;
            placedOrbs.Add(placedOrb);
        }

        //Check whether the bonding can be achieved
        bool bondingIsAchieved = true;

        //Check bonding type
        if (pickedCard.chemicalBondingType != bondingType)
        {
            bondingIsAchieved = false;
        }

        if(bondingIsAchieved) {
            List<OrbItem> requiredOrbs = pickedCard.orbList;

            // Each required orb must find its own placed orb, and every matched placed orb is
            // removed so it cannot count twice. For example, required [A, A] with placed [A, B]
            // matches the first A, leaves [B], and then fails on the second A.
            for( int i = 0; i < requiredOrbs.Count ; i++ )
            {
                bool match = false;

                for( int j = 0; j < placedOrbs.Count; j++ ) {
                    if ( placedOrbs[j] == requiredOrbs[i] ) {
                        match = true;
                        placedOrbs.RemoveAt(j);
                        break;
                    }
                }

                if(!match) {
                    // Checked all the orbs, if couldn't find the matched one
                    bondingIsAchieved = false;
                    break;
                }
            }
        }
            //Roll for LEVEL
        int rolledLevel = craftingChance.RollALevel();
        SOPetticleRif evolvedPetticle = pickedCard.petticleRif[rolledLevel-1];

        if (bondingIsAchieved)
        {
            //POP SUCCESS "Congratulations...##"
            DoBonding(evolvedPetticle);
        } else {
            // On failure the card and orbs are still used up: the slots are cleared and the
            // reduced grid quantities are saved.
            popupFailed.SetActive(true);
            // Destroy Orb and Cards
            DestroyOrbsAndCardInPetcubator();
            SaveCardItems();
            SaveOrbItems();
        }
    }

    /// <summary>
    /// Writes each grid slot's current stack count to the inventory, keyed by the card item on the
    /// slot's button. The grid therefore decides the stored quantities, including units taken out
    /// for crafting.
    /// </summary>
    private void SaveCardItems() {
        for (int j = 0; j < uiPetCardSlotInventory.Length; j++) {
            int quantity = uiPetCardSlotInventory[j].StackedQuantity;
            CardItem soItem = uiPetCardSlotInventory[j].item.GetComponent<UIPetCardDragHandler>().soCardItem;
            InventoryController.shared().UpdateQty(soItem, quantity);
        }
    }

    private void SaveOrbItems() {
        for (int j = 0; j < uiOrbSlotInventory.Length; j++) {
            int quantity = uiOrbSlotInventory[j].StackedQuantity;
            OrbItem soItem = uiOrbSlotInventory[j].item.GetComponent<UIOrbDragHandler>().soOrbItem;
            InventoryController.shared().UpdateQty(soItem, quantity);
        }
    }

    /// <summary>
    /// Empties the three orb slots and the card slot; false marks the removal as not made by the
    /// user.
    /// </summary>
    private void DestroyOrbsAndCardInPetcubator() {
        for (int i = 0; i < 3; i++) {
            if (orbSlotInPetcubator[i].item) {
                orbSlotInPetcubator[i].RemoveItem(false); // false: DO NOT execute by user
            } 
        }

        cardSlotInPetcubator.RemoveItem(false); // false: DO NOT execute by user
    }

    // BUTTONS ACTIONS
    public void OnDisable()
    {
        DepopulatePetticleOrbs();
        DepopulateCards();
        // Stops pending sprite loads and any SetDelegate still waiting for its frame.
        StopAllCoroutines();
        // Clears the crafting slots without saving, so items left in them are not written back
        // here.
        DestroyOrbsAndCardInPetcubator();

        // Resume mobs' patrol once Petcubator is closed
        if (MobsManager.shared()) {
            MobsManager.shared().ContinueAllPatrol();
        }


        if (TutorialController.shared() != null) {
            TutorialController.shared().TriggerTutorial(TutorialType.Tutorial_PetticleFormation);
        }


    }

    public void ExitPetcubator()
    {
        AudioClip popupSound = Resources.Load<AudioClip>("SFX/UI/SE67_UI_Menu&Popup_Close");
        if (AudioController.shared() != null) {
            AudioController.shared().PlayClipAtPoint(popupSound, Vector3.zero);
        }
        // Deactivating the parent disables this component, so the cleanup in OnDisable follows.
        this.transform.parent.gameObject.SetActive(false);
    }

    //DESTROY ITEMS
    private void DepopulatePetticleOrbs()
    {
        //Destroy the Slots for Petticle Orbs
        for (int i = transOrbsPanel.childCount - 1; i >= 0; i--)
        {
            Destroy(transOrbsPanel.GetChild(i).gameObject);
        }
    }
    // Destroy all the cards in inventory
    private void DepopulateCards()
    {
        //Destroy the Slots for Petticle Cards
        for (int i = transCardsPanel.childCount - 1; i >= 0; i--)
        {
            Destroy(transCardsPanel.GetChild(i).gameObject);
        }
    }

    // Petticle Bonding
    void DoBonding(SOPetticleRif petticleCreated)
    {

        PetticleSupplier petSupp = this.gameObject.GetComponent<PetticleSupplier>();
        petSupp.petticlerif = petticleCreated;
        GameManager.shared().SetBondingPetticleID(petticleCreated.objectID);
        
        // Load the petticle bonding scene, then start the co routine
        SceneManager.LoadScene("Scene.PetticleBonding", LoadSceneMode.Additive);
		// The bonding scene is not ready in this frame, so the rest of the setup waits in
		// SetDelegate.
		StartCoroutine(SetDelegate());

    }

    #region Bonding Scene
    /// <summary>
    /// After one frame it subscribes to the bonding manager's destroy event, mutes audio, hides
    /// this canvas and flags a loaded window. HandlePetticleBondingOnDestroy undoes each of these
    /// steps.
    /// </summary>
    IEnumerator SetDelegate() {
        
        yield return null; // Wait a frame until the Scene is Loaded


        PetticleBondingManager.shared().OnDestroy += HandlePetticleBondingOnDestroy; //Set delegate

        if (AudioController.shared() != null) {
            AudioController.shared().SetVolume(0);          
        }
        GetComponentInParent<Canvas>().enabled = false;

        EventSystem.current.SetSelectedGameObject(PetticleBondingManager.shared().gameObject);
        if (UIGeneralManager.shared() != null) {
            UIGeneralManager.shared().AnyLoadedWindowExist = true;
        }
    }

    /// <summary>
    /// Runs when the bonding scene's manager is destroyed. It unsubscribes first, restores audio,
    /// the canvas and the window flag, then gives the creature to the player and shows the success
    /// popup.
    /// </summary>
    private void HandlePetticleBondingOnDestroy(GameObject sender, SOPetticleRif petticle)
    {
        PetticleBondingManager.shared().OnDestroy -= HandlePetticleBondingOnDestroy; //remove delegate

        #region Restore UI
        //------------
        if (AudioController.shared() != null) {
            AudioController.shared().SetVolume(1);
        }
        GetComponentInParent<Canvas>().enabled = true;

        if (UIGeneralManager.shared() != null) {
            UIGeneralManager.shared().AnyLoadedWindowExist = false;
        }
        //------------
        #endregion
        
        PetticleSupplier petSupp = this.gameObject.GetComponent<PetticleSupplier>();
        // Gives the player the creature stored in the supplier by DoBonding.
        petSupp.BondingPetticle();
        
        if (FlurryAnalyticsController.shared() != null) {
            FlurryAnalyticsController.shared().LogPetticleBonding(new PetticleItem(petSupp.petticlerif));
        }
        
        
        popupSuccess.SetActive(true);
        popupSuccessPetticleImage.sprite = petSupp.petticlerif.GetPetticleSpriteThumbnail();
        popupSuccessPetticleImageBackground.sprite = petSupp.petticlerif.GetPetticleBackground();
        popupSuccessPetticleName.text = petSupp.petticlerif.GetPetticleName().ToUpper() + " : Lvl " + petSupp.petticlerif.level;
        // Assign the delegate, such that the tutorial can take effect after user closes the popup message
        popupSuccess.GetComponentInChildren<UIPopupHandler>().OnPopupDestroyed += HandleOnPopupDestroyed;
        // Destroy Orb and Cards
        DestroyOrbsAndCardInPetcubator();
        // As on failure, the slots are cleared and grid quantities saved, but only after the
        // bonding scene has finished.
        SaveCardItems();
        SaveOrbItems();
        #endregion
      
    }

    /// <summary>
    /// The sender is ignored, so the back button can call this with null.
    /// GetComponentInChildren(true) also finds the handler when the popup is already inactive.
    /// </summary>
    private void HandleOnPopupDestroyed(GameObject sender)
    {
        // Remove current delegate (unregister)
        popupSuccess.GetComponentInChildren<UIPopupHandler>(true).OnPopupDestroyed -= HandleOnPopupDestroyed;

        // Tries the second petcubator tutorial and falls back to the third only when that trigger
        // returns false.
        if (TutorialController.shared() != null && !TutorialController.shared().TriggerTutorial(TutorialType.Tutorial_Petcubator_2)) {
            TutorialController.shared().TriggerTutorial(TutorialType.Tutorial_Petcubator_3);// end the tutorial
        }
    }

    //--------------------------------------
    // BUTTON FUNCTIONS INT UI PETCUBATOR
    //--------------------------------------
    #region Button Functions Int Ui Petcubator

    public void TutorialButtonOnClick()
    {
        tutorialFrame.GetComponent<TutorialMenuController>().StartTutorial();
    }

    /// <summary>
    /// The Select helpers assume the grids and slot arrays hold enough entries; for example,
    /// SelectSecondOrb needs at least two orb slots.
    /// </summary>
    public void SelectFirstOrb()
    {
        uiOrbSlotInventory[0].item.GetComponent<UIOrbDragHandler>().RespondToClick();
    }
    public void SelectSecondOrb()
    {
        uiOrbSlotInventory[1].item.GetComponent<UIOrbDragHandler>().RespondToClick();
    }
    public void SelectFirstCard()
    {
        uiPetCardSlotInventory[0].item.GetComponent<UIPetCardDragHandler>().RespondToClick();
    }
    public void SelectSecondCard()
    {
        uiPetCardSlotInventory[1].item.GetComponent<UIPetCardDragHandler>().RespondToClick();
    }
    public void SelectPetCardSlot()//using UIPetCardInPetcubator(recieving slot)
    {
        cardSlotInPetcubator.AssignSelectedCardToHere();
    }
    public void SelectFirstOrbSlot()//using UIOrbSlotPetCubator(recieving slot)
    {
        orbSlotInPetcubator[0].AssignOrbToHere();
    }
    public void SelectSecondOrbSlot()
    {
        orbSlotInPetcubator[1].AssignOrbToHere();
    }
    public void SelectThirdOrbSlot()
    {
        orbSlotInPetcubator[2].AssignOrbToHere();
    }

    /// <summary>
    /// The three buttons map to bonding types 1, 0 and 2 respectively.
    /// </summary>
    public void CovabonClick()
    {
        BondPetticle(1);
    }

    public void IobonClick()
    {
        BondPetticle(0);
    }

    public void MetabonClick()
    {
        BondPetticle(2);
    }
    #endregion

    /// <summary>
    /// Handles the Android back button, closing one layer at a time: popups, then the tutorial,
    /// then the window. It returns true only when the whole window is closed.
    /// </summary>
    public override bool AndroidBackOnClick(bool forceClose = false) {
        base.AndroidBackOnClick(forceClose);

        if (forceClose) {
            ExitPetcubator();
            return true;
        }

        if (popupSuccess.activeSelf) {
            popupSuccess.SetActive(false);
            HandleOnPopupDestroyed(null);
            return false;
        }

        // Also goes through the popup handler, so the tutorial steps advance after a failure too;
        // removing a handler that was never added has no effect in C#.
        if (popupFailed.activeSelf) {
            popupFailed.SetActive(false);
            HandleOnPopupDestroyed(null);
            return false;
        }

        if (tutorialFrame.GetComponent<TutorialMenuController>().IsOnTutorial()) {
            tutorialFrame.GetComponent<TutorialMenuController>().EndTutorial();
            return false;
        }

        ExitPetcubator();
        return true;
    }
}
