/*
 * Runs the formation screen, where owned petticles are placed into seven equipped slots. There are
 * three Active slots, three Support slots each paired with the Active slot in the same column, and
 * one Passive slot. On enable it reads the sorted owned list and the equipped list from
 * PetticleManager, stacks duplicates into generated inventory buttons, copies equipped items into
 * the slots and rebuilds the skill panels. On disable it writes the slot contents back to the
 * manager and destroys the generated objects. Slot order 0 to 6 alternates Active and Support and
 * ends with Passive, and reading, saving and clearing all use that order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using Alriria.Core;


/// <summary>
/// The serialized slot arrays must each hold at least three entries, because every loop below
/// indexes Active and Support columns 0 to 2 directly.
/// </summary>
public class UIPetticleFormationManager : BaseUIMenuManager {

	/* declare field objects
		- assign from Slot GameObjects*/
	[SerializeField]
	private Transform transEquippedSlots;

	/// <summary>
	/// Parent of the generated inventory slots. It must carry both a RectTransform and a
	/// GridLayoutGroup, which PopulatePetticleInInventory reads to size the grid.
	/// </summary>
	[SerializeField]
	private Transform transInventorySlots;


	/* Inventory Slots */
	private UISlotInventory[] uiPetSlotInventory;

	/* pet RIFs of currently displayed items in inventory */
	private SOPetticleRif[] soPetRifInInventory;


	/* Equipped Slots */
	private UIPetticleSlotEquipped[] uiPetSlotEquipped;

	/// <summary>
	/// Index i of the Active array pairs with index i of the Support array. A Support slot is only
	/// offered or kept while the Active slot in the same column holds an item.
	/// </summary>
	public UIPetticleSlotEquipped[] uiPetSlotActive;
	public UIPetticleSlotEquipped[] uiPetSlotSupport;
	/// <summary>
	/// The Passive slot stays usable only while at least one Active slot is filled.
	/// </summary>
	public UIPetticleSlotEquipped uiPetSlotPassive;

	/// <summary>
	/// Built by CreateStackedPetticleList with one entry per distinct SOPetticleRif. After
	/// population its index order matches uiPetSlotInventory and soPetRifInInventory.
	/// </summary>
	List<PetticleItemWithQuantity> petItemWithQtyList;

	/* Skill Display */	
	public Transform[] transActiveSkillDisplay;
	/// <summary>
	/// Indices 0 to 2 of transActiveSkillDisplay follow the Active columns, and this passive panel
	/// is display index 3 in DisplaySkillInSkillList.
	/// </summary>
	public Transform transPassiveSkillDisplay;
	public PlayerStatsDisplayer playerStatsDisplayer;
	public RectTransform statusPanelRectTrans;
	public RectTransform skillHeaderRectTrans;

    public GameObject popupInvalidFormation;
    public GameObject tutorialFrame;
    /// <summary>
    /// Set by ExitPetticleSelection so that AndroidBackOnClick can report whether the window
    /// actually closed.
    /// </summary>
    bool formationIsInvalid;
	/// <summary>
	/// Order matters here. The seven-slot lookup array is filled first. The inventory is built
	/// before the equipped slots, because PopulateEquippedPetticle copies items out of the
	/// inventory slots. The skill list is updated last so it sees the filled slots.
	/// </summary>
	void OnEnable(){
		MobsManager mobsManager = MobsManager.shared();
		if(mobsManager)
		{
			mobsManager.PauseAllPatrol();
		}
        AudioClip cl = Resources.Load<AudioClip>("SFX/UI/SE66_UI_Menu&Popup_Opened");
        if (Alriria.Core.SingletonMonoBehaviour<AudioController>.shared() != null)
        {
            Alriria.Core.SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(cl, Vector3.zero);
        }

		// Entries follow GetEquippedPetticleSlot, so uiPetSlotEquipped[1] is the first Support
		// slot, not the second Active slot.
		this.uiPetSlotEquipped = new UIPetticleSlotEquipped[7];
		for (int i = 0; i < 7; i++)
		{
			this.uiPetSlotEquipped[i] = this.GetEquippedPetticleSlot(i);
		}

		this.PopulatePetticleInInventory();
		this.PopulateEquippedPetticle();

		UpdateSkillList();

        //Check status on UIGeneralManager
	    UIGeneralManager allUIManager = Alriria.Core.SingletonMonoBehaviour<UIGeneralManager>.shared();
	    if (allUIManager != null)
	    {
	        allUIManager.activeWindow = this;
	    }
	}

	/// <summary>
	/// Saving must come before DepopulateEquippedPetticles, because saving reads the item objects
	/// that depopulating destroys. Stopping coroutines drops any sprite loads still pending for
	/// buttons being removed.
	/// </summary>
	void OnDisable(){
		MobsManager mobsManager = MobsManager.shared();
		if(mobsManager)
		{
			mobsManager.ContinueAllPatrol();
		}

		this.SaveListOfEquippedPetticleFromUI();
		this.DepopulateEquippedPetticles();
		this.DepopulatePetticleInInventory();

		this.StopAllCoroutines();
	}

	/**/
	private void PopulatePetticleInInventory(){
		/* Depopulate the list first to not throw an index out of boundary exception*/
		DepopulatePetticleInInventory();

		// Object.Destroy is deferred to the end of the frame, so the old slot objects may still
		// sit under transInventorySlots while the new ones are added this frame.
		List<PetticleItem> petticleList = PetticleManager.shared().GetSortedPetticleItem();
		
		CreateStackedPetticleList(petticleList);

		RectTransform gridRect = transInventorySlots.GetComponent<RectTransform>();
		GridLayoutGroup gridLayout = transInventorySlots.GetComponent<GridLayoutGroup>();

		Rect inventRect = gridRect.rect;

		// Two slots per row. For example, 5 stacks give ceil(2.5) = 3 rows. With a cell height of
		// 160 and spacing of 20 that is 3 × 180 = 540, which is below the floor, so the grid stays
		// 970 tall.
		int numberOfRows = Mathf.CeilToInt(petItemWithQtyList.Count / 2f);
		// Spacing (rows)
		int spacingSizeInY = (int)(gridLayout.cellSize.y + gridLayout.spacing.y);
		int tempGridSizeY = spacingSizeInY * numberOfRows;

		// Minimum grid height, so the scroll area keeps this height even with few or no stacks.
		int allowedSizeY = 970;

		gridRect.sizeDelta = new Vector2(inventRect.width, Mathf.Max(tempGridSizeY, allowedSizeY));
		// Resetting the anchored position returns the grid to its starting offset each time it is
		// rebuilt.
		gridRect.anchoredPosition = Vector2.zero;

		uiPetSlotInventory = new UISlotInventory[petItemWithQtyList.Count];
		soPetRifInInventory = new SOPetticleRif[petItemWithQtyList.Count];

		for(int i = 0 ; i < petItemWithQtyList.Count ; i++){

			GameObject goInvenSlot = (GameObject) Instantiate (Resources.Load ("Prefabs/UI/Generic/SlotInventory"));
			// Names are zero-padded, so index 7 becomes PetInvSlot07.
			goInvenSlot.name = "PetInvSlot" + i.ToString("D2");
			goInvenSlot.transform.SetParent (transInventorySlots);
			RectTransform invenSlotRect = goInvenSlot.GetComponent<RectTransform> ();
			invenSlotRect.anchoredPosition = Vector3.zero;
			invenSlotRect.localScale = Vector3.one;

			uiPetSlotInventory [i] = goInvenSlot.GetComponent<UISlotInventory> ();
			// Kept parallel to uiPetSlotInventory, so PopulateEquippedPetticle can find the slot
			// holding a given SOPetticleRif by index.
			soPetRifInInventory [i] = petItemWithQtyList[i].soPetRif;

            CreatePetticleButton (uiPetSlotInventory [i], petItemWithQtyList[i].soPetRif, petItemWithQtyList[i].quantity);

		}

	}

	/**/
	private void PopulateEquippedPetticle(){

		// Walks the manager's equipped list by slot index. A null entry leaves that slot empty.
		PetticleManager petMgr = PetticleManager.shared ();
		List<PetticleItem> listOfEquippedPet = petMgr.GetEquippedPetticles2();

		for (int countEquipped = 0; countEquipped < listOfEquippedPet.Count; countEquipped++) {

			if (listOfEquippedPet [countEquipped] != null) {

				SOPetticleRif soEquipped = listOfEquippedPet [countEquipped].SOPetticleRif;

				UIPetticleSlotEquipped uiSlotEquipped = this.GetEquippedPetticleSlot (countEquipped);

				// Inventory stacks hold distinct SOPetticleRif references, so at most one match is
				// found. A rif that is no longer in the inventory leaves the slot empty.
				for (int countInventory = 0; countInventory < uiPetSlotInventory.Length; countInventory++) {

					if (soPetRifInInventory [countInventory] == soEquipped) {

						uiSlotEquipped.AssignPetticleFromInventorySlot (uiPetSlotInventory [countInventory].item, false);

					}

				}
			}
		}
	}

	// Duplicates are stacked into the same slot
	private List<PetticleItemWithQuantity> CreateStackedPetticleList(List<PetticleItem> petticleList){
		// The result is also stored in petItemWithQtyList, which is what callers read. Matching is
		// by SOPetticleRif reference, so [A, B, A] gives two stacks, with A's quantity incremented
		// once. Null entries are skipped, and a new stack is built with the first copy's Level.
		petItemWithQtyList = new List<PetticleItemWithQuantity> ();

		for (int countPet = 0; countPet < petticleList.Count; countPet++) {
			if (petticleList [countPet] != null) {
				/* pet in count position exists*/
				SOPetticleRif tempSoPet = petticleList [countPet].SOPetticleRif;

				bool shouldAdd = true;
				// The scan does not stop at the first match. Each rif is only added once, so no
				// second match exists to count twice.
				for (int countContainer = 0; countContainer < petItemWithQtyList.Count; countContainer++) {

					if (petItemWithQtyList [countContainer].soPetRif == tempSoPet) {
						petItemWithQtyList [countContainer].quantity++;
						shouldAdd = false;
					} 
				}

				if (shouldAdd) {
					petItemWithQtyList.Add (new PetticleItemWithQuantity (tempSoPet, petticleList [countPet].Level));
				}
			}

		}

		return petItemWithQtyList;
	}

	/**/
	private void CreatePetticleButton(UISlotInventory assignedSlot, SOPetticleRif soPetticleRif, int quantity){

		//Create Buttons for collection
		GameObject newItem = new GameObject(soPetticleRif.GetPetticleName() + " Lv" + soPetticleRif.level);

		// The object's name, built from the petticle name and level, later identifies the stack in
		// AddBackPetticleToInventory. Two stacks with the same name and level would both resolve
		// to the first one.
		newItem.transform.SetParent(assignedSlot.ItemTransform);
		RectTransform newItemRect = newItem.AddComponent<RectTransform>();
		newItemRect.localPosition = Vector3.zero;
		newItemRect.localScale = Vector3.one;
		CanvasGroup newCanvasGroup = newItem.AddComponent<CanvasGroup> ();
		Image newImage = newItem.AddComponent<Image>();
		// The fully transparent Image still serves as the raycast target that lets the button
		// receive clicks and drags.
		newImage.color = new Vector4(1f,1f,1f,0); // Set Transparency to 0
		UIPetticleDragHandler petBtnUIDragHandler = newItem.AddComponent<UIPetticleDragHandler>();
		petBtnUIDragHandler.soPetticleRif = soPetticleRif;
		petBtnUIDragHandler.petFormMgr = this;

		// Add Button Click Response
		Button newButton = newItem.AddComponent<Button>();
		// The lambda captures this button's own drag handler, so each button responds for its own
		// SOPetticleRif.
		newButton.onClick.AddListener( () => {
			petBtnUIDragHandler.RespondToClick();
		});
			
		// Stack quantity
		assignedSlot.StackedQuantity = quantity;
		// Quantity is stored on the slot before any sprite callback runs, because the callbacks
		// read it to choose full color or the grey 0.5 tint for an empty stack.
		assignedSlot.TxtStackedQty.text = assignedSlot.StackedQuantity.ToString ();

		//Add Text Tooltip
		string toolTipStr = soPetticleRif.GetPetticleName () + " LVL: " + soPetticleRif.level;
		assignedSlot.GetComponentInChildren<ToolTip> ().toolTipText = toolTipStr;

		// Three child layers are added in the order Background, ItemPic, Frame, so later siblings
		// draw over earlier ones. UpdateInformation and DisplaySkillInSkillList find these
		// children by these exact names.
		GameObject goBackground = new GameObject ("Background");
		goBackground.layer = LayerMask.NameToLayer ("UI");
		goBackground.transform.SetParent(newItem.transform);
		RectTransform bgRect = goBackground.AddComponent<RectTransform>();
		bgRect.sizeDelta = new Vector2 (160f, 160f);
		bgRect.localPosition = Vector3.zero;
		bgRect.localScale = Vector3.one;
		Image bgImage = goBackground.AddComponent<Image>();
		bgImage.color = Vector4.zero; // Set Transparency to 0


		StartCoroutine (soPetticleRif.LoadAsyncPetBG((Sprite bgSprite) =>{
			
			// The load finishes later, so the Image is checked for being alive before it is used.
			if(bgImage) {
				bgImage.sprite = bgSprite;
				bgImage.color = assignedSlot.StackedQuantity > 0 ? Vector4.one : new Vector4 (0.5f,0.5f,0.5f, 1f);
			}
		}));

		GameObject goItemPic = new GameObject ("ItemPic");
		goItemPic.layer = LayerMask.NameToLayer ("UI");
		goItemPic.transform.SetParent(newItem.transform);
		RectTransform itemRect = goItemPic.AddComponent<RectTransform>();
		itemRect.sizeDelta = new Vector2 (160f, 160f);
		itemRect.localPosition = Vector3.zero;
		itemRect.localScale = Vector3.one;
		Image itemPicImage = goItemPic.AddComponent<Image>();
		itemPicImage.color = Vector4.zero; // Set Transparency to 0

		StartCoroutine (soPetticleRif.LoadAsyncPetticleSpriteThumbnail ((Sprite petSprite) =>{

			// Unlike the background callback, this one checks the loaded sprite rather than the
			// Image, so a null sprite leaves the picture transparent.
			if(petSprite) {
				itemPicImage.sprite = petSprite;
				itemPicImage.color = assignedSlot.StackedQuantity > 0 ? Vector4.one : new Vector4 (0.5f,0.5f,0.5f, 1f);
			}
		}));

		GameObject goFrame = new GameObject ("Frame");
		goFrame.layer = LayerMask.NameToLayer ("UI");
		goFrame.transform.SetParent(newItem.transform);
		RectTransform frameRect = goFrame.AddComponent<RectTransform>();
		frameRect.sizeDelta = new Vector2 (160f, 160f);
		frameRect.localPosition = Vector3.zero;
		frameRect.localScale = Vector3.one;
		Image frameImage = goFrame.AddComponent<Image>();
		frameImage.color = Vector4.zero; // Set Transparency to 0

		StartCoroutine (soPetticleRif.LoadAsyncPetFrame ((Sprite frameSprite) =>{
			
			if(frameSprite) {
				frameImage.sprite = frameSprite;
				frameImage.color = assignedSlot.StackedQuantity > 0 ? Vector4.one : new Vector4 (0.5f,0.5f,0.5f, 1f);
			}
		}));

	}

	/* Save equippedPetticles's SORif into PetticleManager*/
	public void SaveListOfEquippedPetticleFromUI(){

		// Always holds seven entries in GetEquippedPetticleSlot order, with null for an empty
		// slot, so the manager's list keeps slot positions.
		List<PetticleItem> testList = new List<PetticleItem> ();
		for (int i = 0; i < 7; i++) {

			GameObject equippedSlot = GetEquippedPetticleSlot (i).item;

			if (equippedSlot != null) {

					// A new PetticleItem is built from the slot's SOPetticleRif. The finished list
					// then replaces the manager's equipped list as a whole.
					PetticleItem newPetItem = new PetticleItem (equippedSlot.GetComponent<UIPetticleDragHandler> ().soPetticleRif);
					testList.Add (newPetItem);
				
			} else {

				testList.Add ((PetticleItem) null);

			}
		
		}

		PetticleManager.shared().AssignNewEquippedPetticleList (testList);
	}

	/// <summary>
	/// Maps a flat slot index to a slot. Even 0, 2 and 4 are Active columns 0 to 2, odd 1, 3 and 5
	/// are Support columns 0 to 2, and 6 is Passive. For example, 3 gives uiPetSlotSupport[1]. Any
	/// index outside 0 to 6 returns null.
	/// </summary>
	private UIPetticleSlotEquipped GetEquippedPetticleSlot(int slotIndex){

		UIPetticleSlotEquipped uiPetSlotEquipped = null;
			
		if (slotIndex == 0) {
			uiPetSlotEquipped = uiPetSlotActive [0];
		} else if (slotIndex == 1) {
			uiPetSlotEquipped = uiPetSlotSupport [0];
		} else if (slotIndex == 2) {
			uiPetSlotEquipped = uiPetSlotActive [1];
		} else if (slotIndex == 3) {
			uiPetSlotEquipped = uiPetSlotSupport [1];
		} else if (slotIndex == 4) {
			uiPetSlotEquipped = uiPetSlotActive [2];
		} else if (slotIndex == 5) {
			uiPetSlotEquipped = uiPetSlotSupport [2];
		} else if (slotIndex == 6) {
			uiPetSlotEquipped = uiPetSlotPassive;
		}
		return uiPetSlotEquipped;	
	}

	/**/
	public void ShowRemoveButton(GameObject clickedSlotGO, bool showButton){

		// Only the clicked slot shows its remove button, and only when showButton is true. Every
		// other slot's button is hidden, so passing false hides all seven.
		for (int i = 0; i < uiPetSlotEquipped.Length; i++) {

			if (clickedSlotGO == uiPetSlotEquipped [i].gameObject && showButton) {
				uiPetSlotEquipped [i].transRemoveButton.gameObject.SetActive (true);
			} else {
				uiPetSlotEquipped [i].transRemoveButton.gameObject.SetActive (false);
			}

		}

	}

	/**/
	public void AddBackPetticleToInventory(GameObject itemGO){
		/* Send back the petticle to the inventory (increase the stack by +1)*/

		uiPetSlotInventory = null;
		// The array is rebuilt from the live hierarchy rather than the stored one, then matched by
		// object name. Only the first match gains one, and an unknown name changes nothing.
		uiPetSlotInventory = transInventorySlots.GetComponentsInChildren<UISlotInventory> ();

		for (int i = 0; i < uiPetSlotInventory.Length; i++) {
			if(uiPetSlotInventory[i].item.name == itemGO.name){
				uiPetSlotInventory [i].IncreaseQuantity (1);
				break;
			}
		}
	}

	/**/
	public void HighlightAvailableSpot(SOPetticleRif soPetRif){

		// Enable Collections
		bool[] isAvailableActive = new bool[3];
		bool[] isAvailableSupport = new bool[3];
		bool isAvailablePassive = false;

		// A null soPetRif leaves every flag false, which turns the rings off on all empty slots.
		if (soPetRif != null) {

			// Check Active Slot first
			for (int i = 0; i < 3; i++) {
				// Any empty Active slot is open to any petticle.
				isAvailableActive [i] = (!this.uiPetSlotActive [i].item);
			}

			// If the Active slot is occupied, check Support slot
			for (int i = 0; i < 3; i++) {				
				// If the Active slot already has a pet
				if (!isAvailableActive [i]) {
					// Check if Support is empty first
					if (!this.uiPetSlotSupport [i].item) {
						// The Active slot already has a pet selected, the soPetRif have to be able to "enhance" it.
						isAvailableSupport [i] = this.uiPetSlotActive [i].item.GetComponent<UIPetticleDragHandler> ().soPetticleRif.CanBeEnhanced(soPetRif);
					}
				}
			}
		
			// Last check the "Passive" slot
			for (int i = 0; i < 3; i++) {
				// Passive opens once any Active slot is filled and the Passive slot is empty. The
				// break stops at the first filled Active slot, since later ones cannot change the
				// answer.
				if (!isAvailableActive [i]) {
					// Check if the Passive slot is empty
					if (!this.uiPetSlotPassive.item) {
						isAvailablePassive = true;
						// Leave the for-loop right away
						break;
					}
				}
			}
		}
			
		// Enable the gold rings at available spots , mute red locks off
		for (int i = 0; i < 3; i++) {
			// Only empty slots show the gold ring and lock
			if(!this.uiPetSlotActive[i].item){
				// Filled slots are skipped, so an equipped item's visuals are not overwritten.
				this.uiPetSlotActive [i].ShowGoldRingAndLock (isAvailableActive[i]);
			}

			if(!this.uiPetSlotSupport[i].item){
				this.uiPetSlotSupport [i].ShowGoldRingAndLock (isAvailableSupport[i]);
			}
		}

		if(!this.uiPetSlotPassive.item){
			this.uiPetSlotPassive.ShowGoldRingAndLock (isAvailablePassive);
		}

	}

	/// <summary>
	/// Handles a petticle landing in recieverSlot from sourceSlot. It plays an equip sound, updates
	/// the slot's label and locks, and swaps the moved item's images to rounded versions. It then
	/// records the equip in PetticleManager, refreshes skills, and restores full color on the
	/// source button if copies remain. Passing false for playPetSFXWhenEquipped skips only the
	/// sound.
	/// </summary>
	public void UpdateInformation(UIPetticleSlotEquipped recieverSlot, UISlotInventory sourceSlot, UIPetticleDragHandler petBtnUIDragHandler, bool playPetSFXWhenEquipped = true){

		SOPetticleRif petticle = petBtnUIDragHandler.soPetticleRif;

        //EQUIPPED SFX
        if (playPetSFXWhenEquipped)
        {
            string clipString = "SFX/UI/SE71_UI_Equip";
            // Covabon, Metabon and Iobon each get their own clip. Any other bonding type keeps the
            // generic equip clip.
            if (petticle.petticleType == PetticleBondingType.Covabon)
            {
                clipString = "SFX/UI/SE72_UI_Equip_Covabon_Petticle";
            }
            else if (petticle.petticleType == PetticleBondingType.Metabon)
            {
                clipString = "SFX/UI/SE73_UI_Equip_Metabon_Petticle";
            }
            else if (petticle.petticleType == PetticleBondingType.Iobon)
            {
                clipString = "SFX/UI/SE74_UI_Equip_Aiobon_Petticle";
            }

            AudioClip cl = Resources.Load<AudioClip>(clipString);

            if (Alriria.Core.SingletonMonoBehaviour<AudioController>.shared() != null)
            {
                Alriria.Core.SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(cl, Vector3.zero);
            }
        }

		// The label shows the name, then a line break, then the level, so a level 3 petticle shows
		// "Lvl: 3" on the second line.
		recieverSlot.txtPetName.text = petticle.GetPetticleName() + "\nLvl: " + petticle.level;

		if(recieverSlot.unlockableSlot){
			recieverSlot.unlockableSlot.SetLock (false);
		}

		// Unlock slot if Active is filled.
		if (recieverSlot != this.uiPetSlotPassive) {
			// Filling any non-Passive slot unlocks an empty Passive slot. A filled Passive slot is
			// left as it is.
			if (!this.uiPetSlotPassive.item) {
				this.uiPetSlotPassive.SetLock (false);
			}
		}

		Image bgImg = petBtnUIDragHandler.transform.FindChild ("Background").GetComponent<Image> ();
		Image petPicImg = petBtnUIDragHandler.transform.FindChild ("ItemPic").GetComponent<Image> ();

		// The background stays invisible until the rounded sprite arrives, so the square
		// background is not shown in the slot.
		bgImg.color = Vector4.zero;

		StartCoroutine (petticle.LoadAsyncPetBGRounded ((Sprite bgSprite) =>{
			
			if(bgImg) {
				bgImg.sprite = bgSprite;
				bgImg.color = Vector4.one;
			}
		}));

		//If the slot already has an image, then don't load. Otherwise load a new one
		if (petPicImg.sprite == null) {
			petPicImg.color = Vector4.zero;
			StartCoroutine (petticle.LoadAsyncPetticleSpriteThumbnailRounded ((Sprite petSpriteRounded) =>{
				
				if(petPicImg) {
					petPicImg.sprite = petSpriteRounded;
					petPicImg.color = Vector4.one;
				}
			}));
		} else {
			petPicImg.color = Vector4.one;
		}

		recieverSlot.PlayLockingAnimation ();

		this.HideGoldRingsAndLocks ();

        UIPetticleDragHandler petFromInven = sourceSlot.item.GetComponent<UIPetticleDragHandler>();

		// The manager is given the slot index stored on the receiving slot and the rif from the
		// source slot's item.
		PetticleManager.shared ().EquipPetticle2 (recieverSlot.slotIndex, petFromInven.soPetticleRif);

        // Update (reduce number of pet by 1) first, then update skill
        this.UpdateSkillList ();

        // Some are still selectable, so reset them back to normal
        if (sourceSlot.StackedQuantity > 0) {
			// With copies left, the source button's three layers return to full color. At zero
			// they keep whatever tint they already had.
			sourceSlot.item.transform.FindChild ("Background").GetComponent<Image>().color = Vector4.one;
			sourceSlot.item.transform.FindChild ("ItemPic").GetComponent<Image>().color = Vector4.one;
			sourceSlot.item.transform.FindChild ("Frame").GetComponent<Image>().color = Vector4.one;
		}
	}

	/* Remove Support and Passive petticles that have no Active petticle and lock their slots */
	public void ValidatePetticleList(){

		// Validate Support - A Support has to have an Active slot under it, else remove it
		for (int i = 0; i < 3; i++) {
			// A Support slot whose Active column is empty loses its item and is locked, even if it
			// was already empty.
			if (!this.uiPetSlotActive [i].item) {
				// Remove Existing item (Support and Passive)
				if(this.uiPetSlotSupport [i].item){
					this.uiPetSlotSupport [i].RemoveItem ();
				}

				// Lock the slot (Support)
				this.uiPetSlotSupport [i].SetLock(true);
			}
		}

		// Validate Passive - Passive has to an Active slot, else remove it
		bool hasAnyActiveSlot = false;
		for (int i = 0; i < 3; i++) {
			// A GameObject converts to bool as a live-object check, so this becomes true once any
			// Active slot holds an item.
			hasAnyActiveSlot = hasAnyActiveSlot || this.uiPetSlotActive[i].item;
		}

		// If hasAnyActiveSlot == false , then there is not a single Active , therefore wipe out the Passive
		if (!hasAnyActiveSlot) {
			// Remove the item
			this.uiPetSlotPassive.RemoveItem();
			// Lock the slot
			this.uiPetSlotPassive.SetLock(true);
		}

	}

	/// <summary>
	/// A formation is valid when at least one Active slot is filled and no more than five of the
	/// seven slots are filled. For example, 3 Active plus 2 Support is 5 and passes, while adding a
	/// Passive makes 6 and fails.
	/// </summary>
	private bool IsFormationValid() {
		bool petticleExistInGame = 
			this.uiPetSlotActive[0].item != null ||
			this.uiPetSlotActive[1].item != null ||
			this.uiPetSlotActive[2].item != null;
		
		int petticleCount = 0;
		for (int i = 0; i < this.uiPetSlotActive.Length; i++) {
			if (this.uiPetSlotActive[i].item != null) {
				petticleExistInGame |= true;
				petticleCount++;
			}
		}
		for (int i = 0; i < this.uiPetSlotSupport.Length; i++) {
			if (this.uiPetSlotSupport[i].item != null) {
				petticleCount++;
			}
		}
		if (this.uiPetSlotPassive.item != null) {
			petticleCount++;
		}

		return petticleExistInGame && petticleCount <= 5;
	}

	public void UpdateSkillList(){
		/*
		 * Skill Extraction would base on the gem combined 
		 * (hybird => corvabon + metabon), and assume −by task description v.9 
		 * there will be 3 set of skill slot for active and 1 slot set for passive
		*/

		SOSkill soSkill = null;
		// The counts of filled Active and Passive slots drive the panel layout at the end of the
		// method.
		int activeCount = 0;
		int passiveCount = 0;

        // soSkill is not reset for each column. An empty column passes the previous skill along,
        // but DisplaySkillInSkillList hides that panel before reading the skill, because the rif
        // is null.
        for (int fetchCount = 0; fetchCount < 3; fetchCount++)
        {
            GameObject goSlot = uiPetSlotActive[fetchCount].item;

            SOPetticleRif activeSOPet = null;
            SOPetticleRif supportSOPet = null;

            if (goSlot)
            {
                activeSOPet = goSlot.GetComponent<UIPetticleDragHandler>().soPetticleRif;
                GameObject goPartner = uiPetSlotSupport[fetchCount].item;
                if (goPartner)
                {
                    supportSOPet = goPartner.GetComponent<UIPetticleDragHandler>().soPetticleRif;
                }

                // true asks for the active skill, combined with the Support rif when present, or
                // with null when the Support slot is empty.
                soSkill = activeSOPet.GetSOSkill(true, supportSOPet);
                activeCount++;
            }

            DisplaySkillInSkillList(fetchCount, activeSOPet, supportSOPet, soSkill);
        }

        // Passive check

        GameObject goKidnap = uiPetSlotPassive.item;
        SOPetticleRif passiveSOPet = null;

        if (goKidnap)
        {
            passiveSOPet = goKidnap.GetComponent<UIPetticleDragHandler>().soPetticleRif;
            soSkill = passiveSOPet.GetSOSkill(false, null);
            passiveCount++;
        }

        DisplaySkillInSkillList(3, passiveSOPet, null, soSkill);


		// soSkill here is the last one assigned. It is the Passive skill when a Passive is
		// equipped, otherwise the last filled Active column's skill, or null when nothing is
		// equipped.
		Alriria.Core.Singleton<PartyManager>.shared().GetRoubStatistic().CalculateModifier(soSkill);
		playerStatsDisplayer.UpdateRoubStatistics ();

		// Dynamic update the size of the display table
		float singleActiveSkillPanelSize = 149f;
		float singlePassiveSkillPanelSize = 350f;

		// Worked example with 2 Active and 1 Passive: the header moves to -171 - 1 × 149 = -320,
		// the list height is 1 × 149 + 2 × 350 = 849, and the status panel becomes max(957, 252 +
		// 849) = 1101 tall.
		skillHeaderRectTrans.anchoredPosition = new Vector2 (-2.5f, -171 - (passiveCount * singleActiveSkillPanelSize));

		float skillListTotalHeight = (passiveCount * singleActiveSkillPanelSize) + (activeCount * singlePassiveSkillPanelSize);
		float statusPanelNewHeight = Mathf.Max(957f, 252f + skillListTotalHeight);
		statusPanelRectTrans.sizeDelta = new Vector2 (statusPanelRectTrans.sizeDelta.x, statusPanelNewHeight);
		statusPanelRectTrans.anchoredPosition = Vector2.zero;

	}

	/**/
	public void DisplaySkillInSkillList(int index, SOPetticleRif soPetRif, SOPetticleRif soPetPartner, SOSkill soSkill){

		// Do not include soPetPartner == null because this function needs to deactivate handle juseSkillDisplay when soPetRif is null
		bool hasPetPartner = soPetPartner != null;

		// Indices 0 to 2 are Active panels and 3 is the Passive panel. Any other index is ignored.
		if (0 > index || index > 3) {
			return;
		}

		Transform juseSkillDisplay = null;
		if (0 <= index && index <= 2) {
			juseSkillDisplay = transActiveSkillDisplay [index];
		} else {
			juseSkillDisplay = transPassiveSkillDisplay;
		}

		// A null rif hides the panel, whatever skill is passed.
		if(soPetRif == null){
			juseSkillDisplay.gameObject.SetActive (false);
			return;
		} else {
			juseSkillDisplay.gameObject.SetActive (true);
		}

		// With a rif but no skill, the panel stays visible and keeps whatever it showed before.
		if(soSkill == null){
			return;
		}




		/* Headly Populate text - petticle1, petticle2, activationCD, pairingATK, desc */
		if (0 <= index && index <= 2) {
			
			// These lookups depend on the panel's child names. If a child is renamed, FindChild
			// returns null and the chained call throws.
			Transform tf_petIcon1 = juseSkillDisplay.FindChild ("Petticle").FindChild ("PetIcon 1");
			Transform tf_petIcon2 = juseSkillDisplay.FindChild ("Petticle").FindChild ("PetIcon 2");
			Transform tf_combo = juseSkillDisplay.FindChild ("Petticle").FindChild ("Img Combo");
			Transform tf_skill_name = juseSkillDisplay.FindChild ("SkillHeader").FindChild ("Skill Name");
			Transform tf_activationCD = juseSkillDisplay.FindChild ("SkillHeader").FindChild ("CD number");
			Transform tf_pairingATK = juseSkillDisplay.FindChild ("SkillHeader").FindChild ("Atk number");
			Transform tf_skillDesc = juseSkillDisplay.FindChild ("Skill Desc");

			// Get 1st pet
			Image petBGImg1 = tf_petIcon1.transform.FindChild ("Background").GetComponent<Image>();
			Image petPicImg1 = tf_petIcon1.transform.FindChild ("ItemPic").GetComponent<Image>();

			StartCoroutine (soPetRif.LoadAsyncPetBG ((Sprite loadedPetBG) =>{

				if(petBGImg1) {
					petBGImg1.sprite = loadedPetBG;
					petBGImg1.color = Vector4.one;
				}
			}));

			StartCoroutine (soPetRif.LoadAsyncPetticleSpriteThumbnail ((Sprite loadedPetPic) =>{

				if(petPicImg1) {
					petPicImg1.sprite = loadedPetPic;
					petPicImg1.color = Vector4.one;
				}
			}));


			// Get 2nd Pet ,if exists
			if (soPetPartner) {
				tf_petIcon2.gameObject.SetActive(true);
				Image petBGImg2 = tf_petIcon2.transform.FindChild ("Background").GetComponent<Image>();
				Image petPicImg2 = tf_petIcon2.transform.FindChild ("ItemPic").GetComponent<Image>();

				StartCoroutine (soPetPartner.LoadAsyncPetBG ((Sprite loadedPetBG) =>{

					if(petBGImg2) {
						petBGImg2.sprite = loadedPetBG;
						petBGImg2.color = Vector4.one;
					}
				}));

				StartCoroutine (soPetPartner.LoadAsyncPetticleSpriteThumbnail ((Sprite loadedPetPic) =>{

					if(petPicImg2) {
						petPicImg2.sprite = loadedPetPic;
						petPicImg2.color = Vector4.one;
					}
				}));
			} else {
				tf_petIcon2.gameObject.SetActive(false);
			}

			// The combo image follows the same partner test as the second icon.
			tf_combo.gameObject.SetActive (hasPetPartner);


			tf_skill_name.GetComponent<TextMeshProUGUI>().text = soSkill.GetSkillName();
			tf_skillDesc.GetComponent<TextMeshProUGUI>().text = soSkill.GetSkillDescription();
			// The CD field shows skillTriggerChances as given, with no formatting.
			tf_activationCD.GetComponent<TextMeshProUGUI>().text = soSkill.skillTriggerChances;
			// The multiplier depends on the partner, which may be null, and is shown with two
			// decimals, so 1.5 shows as 1.50.
			tf_pairingATK.GetComponent<TextMeshProUGUI>().text =  soPetRif.GetPetticleDamageMultiplier(soPetPartner).ToString("F2");
		

		/* Headly Populate text - petticle1, skill_name, desc */
		} else { // 3 == index

			// The passive panel has a flatter layout. Its icon and texts sit directly under the
			// panel, with no partner, combo, CD or attack fields.
			Transform tf_petIcon1 = juseSkillDisplay.FindChild ("PetIcon 1");
			Transform tf_skill_name = juseSkillDisplay.FindChild ("Skill Name");
			Transform tf_skillDesc = juseSkillDisplay.FindChild ("Skill Desc");

			Image petBGImg = tf_petIcon1.transform.FindChild ("Background").GetComponent<Image>();
			Image petPicImg = tf_petIcon1.transform.FindChild ("ItemPic").GetComponent<Image>();

			StartCoroutine (soPetRif.LoadAsyncPetBG ((Sprite loadedPetBG) =>{

				if(petBGImg) {
					petBGImg.sprite = loadedPetBG;
					petBGImg.color = Vector4.one;
				}
			}));

			StartCoroutine (soPetRif.LoadAsyncPetticleSpriteThumbnail ((Sprite loadedPetPic) =>{

				if(petPicImg) {
					petPicImg.sprite = loadedPetPic;
					petPicImg.color = Vector4.one;
				}
			}));


			tf_skill_name.GetComponent<TextMeshProUGUI>().text = soSkill.GetSkillName();
			tf_skillDesc.GetComponent<TextMeshProUGUI>().text = soSkill.GetSkillDescription();
		}

	}

	/// <summary>
	/// Turns off the ring and lock on every empty slot and leaves filled slots as they are.
	/// </summary>
	public void HideGoldRingsAndLocks() {
		for (int i = 0; i < 3; i++)
		{
			if (this.uiPetSlotActive[i].item == null) {
				this.uiPetSlotActive [i].ShowGoldRingAndLock (false);
			}

			if(this.uiPetSlotSupport[i].item == null){
				this.uiPetSlotSupport [i].ShowGoldRingAndLock (false);
			}
		}

		if(this.uiPetSlotPassive.item == null){
			this.uiPetSlotPassive.ShowGoldRingAndLock (false);
		}
	}

	/// <summary>
	/// An invalid formation keeps the window open and shows the popup. A valid one plays the close
	/// sound and deactivates the parent, which runs OnDisable here and so saves the formation.
	/// </summary>
	public void ExitPetticleSelection()
    {
        if(!IsFormationValid())
        {
	        formationIsInvalid = true;
	        popupInvalidFormation.SetActive(true);
	        return;
        }
        formationIsInvalid = false;
		// All validation has done , now return to the main page
		AudioClip close = Resources.Load<AudioClip>("SFX/UI/SE67_UI_Menu&Popup_Close");
		if (Alriria.Core.SingletonMonoBehaviour<AudioController>.shared() != null)
			Alriria.Core.SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(close, Vector3.zero);
		this.transform.parent.gameObject.SetActive(false);
	}

	private void DepopulateEquippedPetticles(){
		PetticleManager petMgr = PetticleManager.shared ();
		// Uses the manager's equipped list, which OnDisable has just replaced, to decide which
		// slots hold an item to destroy. Slot positions come from GetEquippedPetticleSlot.
		List<PetticleItem> listOfEquippedPet = petMgr.GetEquippedPetticles2();

		for (int countEquipped = 0; countEquipped < listOfEquippedPet.Count; countEquipped++) {

			if (listOfEquippedPet [countEquipped] != null) {

				UIPetticleSlotEquipped uiSlotEquipped = this.GetEquippedPetticleSlot (countEquipped);

				GameObject equippedSlot = uiSlotEquipped.item;

				if (equippedSlot) {
					UnityEngine.Object.Destroy (equippedSlot);
				}

			}
		}
	}

	/**/
	private void DepopulatePetticleInInventory(){

		// Runs backwards over the children. Because Destroy is deferred to the end of the frame,
		// childCount does not drop during the loop.
		for (int i = transInventorySlots.childCount - 1; i >= 0; i--) {				
			UnityEngine.Object.Destroy (transInventorySlots.GetChild (i).gameObject);
		}

	}

	public void TutorialButtonOnClick() {
        tutorialFrame.GetComponent<TutorialMenuController>().StartTutorial();
    }

	public void SelectOxyto() {
		// Clicks whichever stack comes first in the sorted inventory, so the inventory needs at
		// least one stack.
		uiPetSlotInventory[0].item.GetComponent<UIPetticleDragHandler>().RespondToClick(); 
	}

	public void SelectPtassyum() {
		// Same as SelectOxyto, but for the second stack, which must exist.
		uiPetSlotInventory[1].item.GetComponent<UIPetticleDragHandler>().RespondToClick(); 
	}

    public void SelectMidActive()
    {
        // Targets the middle column, index 1, of the Active slots.
        uiPetSlotActive[1].AssignSelectedPetticleToHere();
    }

    public void SelectMidSupport()
    {
        uiPetSlotSupport[1].AssignSelectedPetticleToHere();
    }

    /// <summary>
    /// Returns true when the press should count as handled by closing. A forced close always exits
    /// and returns true, even if the popup is shown instead. During a tutorial the press only ends
    /// the tutorial and returns false. Otherwise it returns true only when the formation was valid
    /// and the window closed.
    /// </summary>
    public override bool AndroidBackOnClick(bool forceClose = false)
    {
        base.AndroidBackOnClick(forceClose);
	    if (forceClose)
	    {
	        ExitPetticleSelection();
	        return true;
	    }
        if (tutorialFrame.GetComponent<TutorialMenuController>().IsOnTutorial())
        {
            tutorialFrame.GetComponent<TutorialMenuController>().EndTutorial();
            return false;
        }
        ExitPetticleSelection();
		return !formationIsInvalid;
    }
}
