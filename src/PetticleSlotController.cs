/*
 * Relays selection on five Toggle slots as one event carrying the slot object, its fixed index 0
 * to 4, and whether it was switched on or off. It also fills every slot with a petticle, sets all
 * highlights together, clears the selection through the ToggleGroup on this object, and logs a
 * slot's petticle when that slot raises OnHold.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class PetticleSlotController : MonoBehaviour {

	public GameObject itemInfoPrefab;
	public GameObject petticleComboInfoPrefab;
	public List<GameObject> slots;

	public delegate void PetticleSlotControllerDelegate(GameObject slot, int slotIndex, bool isSelected);
	public event PetticleSlotControllerDelegate OnPetticleSlotSelected;

	void Awake(){
		// Each listener passes a fixed index, so slots needs at least five entries, and their
		// order sets the indices reported by OnPetticleSlotSelected.
		slots [0].GetComponent<Toggle> ().onValueChanged.AddListener (Active1ValueChanged);
		slots [1].GetComponent<Toggle> ().onValueChanged.AddListener (Active2ValueChanged);
		slots [2].GetComponent<Toggle> ().onValueChanged.AddListener (Active3ValueChanged);
		slots [3].GetComponent<Toggle> ().onValueChanged.AddListener (Passive1ValueChanged);
		slots [4].GetComponent<Toggle> ().onValueChanged.AddListener (Passive2ValueChanged);


		foreach (GameObject slot in slots) {
			slot.GetComponent<PetticleSlotHandler> ().OnHold += HandleOnHold;
		}
	}

	void HandleOnHold (GameObject sender)
	{
		Debug.Log (sender.GetComponent<PetticleSlotHandler> ().Petticle);
	}

	public void SetAllTogglesOff()
	{
		GetComponent<ToggleGroup> ().SetAllTogglesOff ();
	}

	public void SetHighlightAllSlot(bool value){
		for(int i = 0; i < slots.Count; i++){
			slots[i].GetComponent<PetticleSlotHandler>().IsHighlight = value;
		}
	}

	private void Active1ValueChanged(bool value){
		SetSelectedSlot (0, value);
	}

	private void Active2ValueChanged(bool value){
		SetSelectedSlot (1, value);
	}

	private void Active3ValueChanged(bool value){
		SetSelectedSlot (2, value);
	}

	private void Passive1ValueChanged(bool value){
		SetSelectedSlot (3, value);
	}

	private void Passive2ValueChanged(bool value){
		SetSelectedSlot (4, value);
	}

	private void SetSelectedSlot(int index, bool isSelected)
	{
		if (OnPetticleSlotSelected != null) {
			OnPetticleSlotSelected (slots[index], index, isSelected);
		}
	}

	public void SetPetticleSlot(List<PetticleItem> pets){
		// pets is read by slot index, so it needs at least as many entries as slots. A null entry
		// empties that slot.
		for (int i = 0; i < slots.Count; i++) {
			slots [i].GetComponent<PetticleSlotHandler> ().SetPetticle (pets[i]);
		}
	}
}
