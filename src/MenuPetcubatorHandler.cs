/*
 * Lists card or orb items for the petcubator's current phase and puts a confirmed item into the
 * phase handler. A phase change rebuilds the container only when the phase differs from the last
 * one shown. Start subscribes to phase changes and shows the card phase first.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;

public class MenuPetcubatorHandler : BaseMenuHandler {

	public GameObject phaseHandler;
	/// <summary>
	/// Starts as InitPhase, so the CardPhase call in Start differs from it and builds the first
	/// list.
	/// </summary>
	private PetcubatorPhaseType currPhase = PetcubatorPhaseType.InitPhase;

	// Use this for initialization
	void Start () {
		phaseHandler.GetComponent<PetcubatorPhaseHandler>().onPhaseChanged += HandleonPhaseChanged;
		HandleonPhaseChanged (PetcubatorPhaseType.CardPhase);
	}

	private void HandleonPhaseChanged (PetcubatorPhaseType phase){
		List<InventoryItem> items = new List<InventoryItem>();
		// Phases other than card and orb keep the empty list.
		switch (phase){
			case PetcubatorPhaseType.CardPhase : items = Singleton<InventoryController>.shared().CardItems; 		break;
			case PetcubatorPhaseType.OrbPhase : items = Singleton<InventoryController>.shared().OrbItems; 		break;
		}
		// A repeated phase is ignored and the rows stay as they are.
		if (currPhase != phase){
			currPhase = phase;
			GameObject[] contents = LoadItems(items);
			container.GetComponent<ContainerViewer>().ClearContent();
			container.GetComponent<ContainerViewer>().AddContent(contents);
			container.GetComponent<ContainerViewer>().UpdateContainerSize();
		}
	}

	GameObject[] LoadItems (List<InventoryItem> inventoryItems){
		List<GameObject> result = new List<GameObject>();
		foreach (InventoryItem inv in inventoryItems){
			// Rows with no quantity or no item data are skipped.
			if (inv.quantity>0 && inv.SOItem != null){
				GameObject contentobj = CreateContentObjectWithButtonHandler(contentPrefab);
				contentobj.GetComponent<PetcubatorContentViewer>().SetItem(inv);
				result.Add(contentobj);
			}
		}
		return result.ToArray();
	}

	protected override void HandleOnContentButtonClick (GameObject sender, ItemButtonType buttonType) {
		SOItem item = sender.GetComponent<PetcubatorContentViewer>().item.SOItem;
		switch (buttonType){
			// Only Confirm acts, but the row refreshes after any button.
			case ItemButtonType.Confirm : phaseHandler.GetComponent<PetcubatorPhaseHandler>().PutItem(item);	break;
		}
		sender.GetComponent<PetcubatorContentViewer>().Refresh();
	}

	protected override void HandleOnClick (GameObject sender ,bool isSelected) {
	}

	protected override void HandleOnHold (GameObject sender) {
		if (infoObject == null){
			infoObject = CreateInfoPanelShowBasedOnSenderPosition(contentInfoPrefab, sender);
			infoObject.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(),false);
			infoObject.GetComponent<ItemInfoPanel>().SetItem(sender.GetComponent<PetcubatorContentViewer>().item.SOItem);
		}
	}
}
