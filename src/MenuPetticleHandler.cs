/*
 * Drives a menu where the player equips, unequips and upgrades petticles. Start fills the
 * container with one content object per non-null inventory petticle, fills the slot panel from the
 * manager's equipped list, and shows the weapon of the party member stored under "Roub". Equipping
 * takes two picks, a slot and a petticle, in either order. ChangePhase tracks which pick came
 * first in currPhase, and when the other pick arrives it calls PetticleManager.EquipPetticle with
 * selectedSlot and selectedPet and refreshes both panels. An upgrade opens a payment popup priced
 * in petticle points, and confirming it raises the chosen petticle's level by one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Alriria.Core;

public class MenuPetticleHandler : BaseMenuHandler
{
	public GameObject playerStatus;
	public GameObject petticleSlotPanel;
	public GameObject popUpPrefab;
	public GameObject playerWeapon;

	/// <summary>
	/// Holds the open upgrade popup; HandleOnUpgradeButtonClicked creates a new one only while this
	/// field is null.
	/// </summary>
	private GameObject popUpPaymentPanel;
	/// <summary>
	/// The petticle whose upgrade button opened the popup, read by HandleOnUpgradeConfirmed.
	/// </summary>
	private PetticleItem selectedPetticleItem;
	/// <summary>
	/// Records which pick of the two-step equip came first; only ChangePhase writes it.
	/// </summary>
	private PetticleSelectPhase currPhase;
	/// <summary>
	/// Slot index from the latest slot selection, used as the target slot when an equip completes.
	/// </summary>
	private int selectedSlot;
	/// <summary>
	/// Viewer of the petticle whose Equip button was pressed; its Petticle is equipped when a slot
	/// pick completes the pair.
	/// </summary>
	private PetticleContentViewer selectedPet;
	/// <summary>
	/// Subscribing in Awake puts the slot handler in place before Start calls
	/// RefreshPetticleSlotPanel.
	/// </summary>
	void Awake()
	{
		petticleSlotPanel.GetComponent<PetticleSlotController> ().OnPetticleSlotSelected += HandleOnPetticleSlotSelected;
	}
	void Start()
	{
		// Builds the viewer objects first, then clears the container and refills it with them.
		GameObject[] petticles = LoadContainerPetticle (PetticleManager.shared().GetInventoryPetticles());

		container.GetComponent<ContainerViewer>().ClearContent();
		container.GetComponent<ContainerViewer>().AddContent(petticles);
		container.GetComponent<ContainerViewer>().UpdateContainerSize();

		RefreshPetticleSlotPanel ();

		// Reads the current weapon of "Roub" and passes it to EquipItem, which writes the same
		// value back, so the visible effect of this call is the updated weapon image.
		EquipItem (((PlayerCreatureModel)PartyManager.shared().GetMemberStatistic("Roub")).Weapon);
	}
	/// <summary>
	/// Each container entry re-checks its own status after an equip or unequip changes which
	/// petticles sit in slots.
	/// </summary>
	private void RefreshPetticleContainerPanel()
	{
		foreach (GameObject petticleObj in container.GetComponent<ContainerViewer>().contents) {
			petticleObj.GetComponent<PetticleContentViewer> ().CheckItemStatus ();
		}
	}
	private void RefreshPetticleSlotPanel()
	{
		// Replaces the slot panel's contents with the manager's current equipped list.
		petticleSlotPanel.GetComponent<PetticleSlotController> ().SetPetticleSlot (PetticleManager.shared().GetEquippedPetticles2 ());
	}
	/// <summary>
	/// Skips null entries, so the array can be shorter than the list; for example, [A, null, B]
	/// yields two objects. Each object gets the upgrade handler and checks its status before it is
	/// returned.
	/// </summary>
	private GameObject[] LoadContainerPetticle(List<PetticleItem> petticles)
	{
		List<GameObject> objs = new List<GameObject> ();

		foreach (PetticleItem p in petticles)
		{
			if (p == null) {
				continue;
			}

			GameObject obj = CreateContentObjectWithButtonHandler(contentPrefab);
			obj.GetComponent<PetticleContentViewer>().SetPetticle(p);
			obj.GetComponent<PetticleContentViewer> ().OnUpgradeButtonClicked += HandleOnUpgradeButtonClicked;
			obj.GetComponent<PetticleContentViewer> ().CheckItemStatus ();
			objs.Add(obj);
		}
		return objs.ToArray();
	}

	/// <summary>
	/// Opens the upgrade confirmation for the sender's petticle at the given price, with no
	/// quantity stepper; a press while a popup is held is ignored.
	/// </summary>
	private void HandleOnUpgradeButtonClicked(GameObject sender, int price)
	{
		if (popUpPaymentPanel == null) {
			selectedPetticleItem = sender.GetComponent<PetticleContentViewer> ().Petticle;
			string detail = "Are you sure want to upgrade this petticle?";

			popUpPaymentPanel = Instantiate (popUpPrefab) as GameObject;
			// Passing false to SetParent keeps the popup's local layout instead of preserving its
			// world position.
			popUpPaymentPanel.GetComponent<RectTransform> ().SetParent (this.GetComponent<RectTransform> (), false);

			popUpPaymentPanel.GetComponent<PopupPaymentHandler> ().OnConfirmed += HandleOnUpgradeConfirmed;
			popUpPaymentPanel.GetComponent<PopupPaymentHandler> ().SetPrice (price, PaymentCurrencyType.PetticlePoint );
			popUpPaymentPanel.GetComponent<PopupPaymentHandler> ().SetDetailText (detail);
			popUpPaymentPanel.GetComponent<PopupPaymentHandler> ().SetButtonType (ItemButtonType.Upgrade);
			popUpPaymentPanel.GetComponent<PopupPaymentHandler> ().ShowNumberStepper (false);
		}
	}

	/// <summary>
	/// itemQuantity is not used: each confirmation raises selectedPetticleItem by exactly one
	/// level.
	/// </summary>
	private void HandleOnUpgradeConfirmed(GameObject sender, int itemQuantity)
	{
		sender.GetComponent<PopupPaymentHandler>().Destroy();
		selectedPetticleItem.AddPetticleLevelBy1 ();

		RefreshAllItems ();
	}

	/// <summary>
	/// A slot turned on stores its index and moves to the Slot phase, which completes an equip if a
	/// petticle was picked first. A slot turned off returns the phase to None, unless a petticle
	/// pick is pending, so turning off a slot does not cancel that pick.
	/// </summary>
	private void HandleOnPetticleSlotSelected(GameObject slot, int slotIndex, bool isSelected)
	{
		if (isSelected) {
			selectedSlot = slotIndex;
			ChangePhase (PetticleSelectPhase.Slot);

		} else {
			if (currPhase != PetticleSelectPhase.Petticle) {
				ChangePhase (PetticleSelectPhase.None);
			}
		}
		// In both cases, the container entry holding the slot's petticle is focused or unfocused
		// to match the slot.
		HighlightPetticleOnContainer (slot.GetComponent<PetticleSlotHandler> ().Petticle, isSelected);
	}
	/// <summary>
	/// Searches by reference and stops at the first match; does nothing when no entry holds that
	/// petticle.
	/// </summary>
	private void HighlightPetticleOnContainer(PetticleItem pet, bool isSelected)
	{
		foreach (GameObject petticleObj in container.GetComponent<ContainerViewer>().contents) {
			if (petticleObj.GetComponent<PetticleContentViewer> ().Petticle == pet) {
				petticleObj.GetComponent<PetticleContentViewer> ().Focus (isSelected);
				break;
			}
		}
	}

	/// <summary>
	/// A plain click on a container entry turns every slot toggle off and resets the phase, except
	/// while a slot pick is waiting for its petticle.
	/// </summary>
	protected override void HandleOnClick (GameObject sender, bool isSelected)
	{
		if (currPhase != PetticleSelectPhase.Slot) {
			petticleSlotPanel.GetComponent<PetticleSlotController> ().SetAllTogglesOff ();
			ChangePhase (PetticleSelectPhase.None);
		}
	}
	/// <summary>
	/// Equip starts or completes the two-step pick through ChangePhase. Unequip acts at once
	/// through the manager and refreshes both panels. Other button types reach only the final
	/// CheckItemButton call.
	/// </summary>
	protected override void HandleOnContentButtonClick (GameObject sender, ItemButtonType buttonType)
	{
		PetticleItem pet = sender.GetComponent<PetticleContentViewer> ().Petticle;
		switch (buttonType) {
		case ItemButtonType.Equip:
			// Must be set before ChangePhase, because the Slot-to-Petticle transition reads it to
			// equip.
			selectedPet = sender.GetComponent<PetticleContentViewer>();
			ChangePhase (PetticleSelectPhase.Petticle);
			break;
		case ItemButtonType.Unequip:
			PetticleManager.shared().UnequipPetticle (pet);
			RefreshPetticleSlotPanel ();
			RefreshPetticleContainerPanel ();
			break;
		}
		sender.GetComponent<PetticleContentViewer> ().CheckItemButton (true);
	}
	/// <summary>
	/// A long press shows one info panel beside the sender with the petticle's data; further holds
	/// do nothing while infoObject is held.
	/// </summary>
	protected override void HandleOnHold(GameObject sender)
	{
		if (infoObject == null) {
			infoObject = CreateInfoPanelShowBasedOnSenderPosition(contentInfoPrefab, sender);

			infoObject.GetComponent<RectTransform>().SetParent(this.GetComponent<RectTransform>(), false);
			infoObject.GetComponent<ItemInfoPanel>().SetPetticle(sender.GetComponent<PetticleContentViewer>().Petticle.SOPetticle);
		}
	}

	private void RefreshAllItems()
	{

	}

	/// <summary>
	/// From None, the requested phase is stored, and a petticle pick highlights every slot. When a
	/// petticle arrives in the Slot phase, or a slot arrives in the Petticle phase, the pair is
	/// complete: the petticle is equipped into selectedSlot, the phase returns to None and the
	/// views refresh. Moving to None from either pick clears the slot highlights, and requesting
	/// the current phase keeps it.
	/// </summary>
	private void ChangePhase(PetticleSelectPhase nextphase)
	{
		switch (currPhase) {
		case PetticleSelectPhase.None:
			{
				currPhase = nextphase;

				switch (nextphase) {
				case PetticleSelectPhase.None:
					break;
				case PetticleSelectPhase.Slot:
					currPhase = nextphase;
					break;
				case PetticleSelectPhase.Petticle:
					currPhase = nextphase;
					petticleSlotPanel.GetComponent<PetticleSlotController> ().SetHighlightAllSlot (true);
					break;
				}

			}
			break;
		case PetticleSelectPhase.Slot:
			{
				switch (nextphase) {
				case PetticleSelectPhase.None:
					currPhase = PetticleSelectPhase.None;
					petticleSlotPanel.GetComponent<PetticleSlotController> ().SetHighlightAllSlot (false);
					break;
				case PetticleSelectPhase.Slot:
					currPhase = nextphase;
					break;
				case PetticleSelectPhase.Petticle:
					currPhase = PetticleSelectPhase.None;
					// For example, slot 2 selected first and then Equip pressed on petticle P
					// gives EquipPetticle(2, P).
					PetticleManager.shared().EquipPetticle (selectedSlot, selectedPet.Petticle);
					selectedPet.CheckItemButton (true);
					RefreshPetticleSlotPanel ();
					RefreshPetticleContainerPanel ();
					break;
				}
			}
			break;
		case PetticleSelectPhase.Petticle:
			{
				switch (nextphase) {
				case PetticleSelectPhase.None:
					currPhase = PetticleSelectPhase.None;
					petticleSlotPanel.GetComponent<PetticleSlotController> ().SetHighlightAllSlot (false);
					break;
				case PetticleSelectPhase.Slot:
					currPhase = PetticleSelectPhase.None;
					PetticleManager.shared().EquipPetticle (selectedSlot, selectedPet.Petticle);
					selectedPet.CheckItemButton (true);
					RefreshPetticleSlotPanel ();
					RefreshPetticleContainerPanel ();
					// Only this path clears highlights after equipping, because only a
					// petticle-first pick turned them on.
					petticleSlotPanel.GetComponent<PetticleSlotController> ().SetHighlightAllSlot (false);
					break;
				case PetticleSelectPhase.Petticle:
					currPhase = nextphase;
					break;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Stores the weapon on "Roub" and shows its sprite; a null item makes the image transparent
	/// and clears its sprite.
	/// </summary>
	public void EquipItem(EquipmentItem item)
	{
		((PlayerCreatureModel)PartyManager.shared().GetMemberStatistic("Roub")).Weapon = item;
		playerWeapon.GetComponent<Image> ().color = item != null ? Color.white : Color.clear;
		playerWeapon.GetComponent<Image> ().sprite = item != null ? item.itemSprite : null;
	}
}
