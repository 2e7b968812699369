/*
 * Drives an incubation screen where a card is placed first and then the orbs it lists, one slot at
 * a time. An index into fluidPhase tracks progress: 0 is the card slot, 1 up to the orb slot count
 * are orb slots, and the last index means all required orbs are in. PutItem advances the index.
 * The CurrentFluidPhase setter switches the matching Toggle on and moves the Slider. The Toggle
 * handlers let the player step back, clearing later slots through RefreshOrbSlot.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PetcubatorPhaseHandler : MonoBehaviour {

	public GameObject fluidProgress;

	public GameObject cardSlot;

	public List<GameObject> orbSlots;

	public GameObject bondingButton;

	public delegate void PhaseDelegate (PetcubatorPhaseType phase);
	public event PhaseDelegate onPhaseChanged;

	public List<float> fluidPhase;

	private int _currentFluidPhase;
	public int CurrentFluidPhase
	{
		get{ return _currentFluidPhase; }
		// Turning a Toggle on can raise its onValueChanged, so the handlers below may run inside
		// this setter. They write _currentFluidPhase directly, so this setter is not entered
		// again.
		set{ 
			_currentFluidPhase = value;

			if (_currentFluidPhase <= 0) {
				cardSlot.GetComponent<Toggle> ().isOn = true; //card slot	
			} else if (_currentFluidPhase <= orbSlots.Count) {
				orbSlots [_currentFluidPhase - 1].GetComponent<Toggle> ().isOn = true; //orb slot
				// A slot becomes interactable only when the index reaches it, and
				// ValidateOrbRequirement checks only interactable slots.
				orbSlots [_currentFluidPhase - 1].GetComponent<Toggle>().interactable = true;
			}

			UpdateFluidProgress ();
		}
	}

	private PetcubatorPhaseType _phase;
	public PetcubatorPhaseType Phase{
		get{ return _phase; }
		set{ 
			_phase = value;
			if(onPhaseChanged != null) onPhaseChanged(_phase);

		}
	}

	void Awake(){

		fluidProgress.GetComponent<Slider>().minValue = fluidPhase[0];
		fluidProgress.GetComponent<Slider>().maxValue = fluidPhase[fluidPhase.Count - 1];

		// Wires four Toggle listeners, so orbSlots needs at least three entries.
		InitSlotButtons ();
	}

	void Start()
	{
		Phase = PetcubatorPhaseType.CardPhase;
		HandlerCardButtonOnValueChanged (true);
		CurrentFluidPhase = 0;
	}

	/// <summary>
	/// Worked case with fluidPhase {0, 25, 50, 75, 100}, three orb slots and a card listing two
	/// orbs. The card moves the index to 1 (Slider 25) and shows two orb slots. A valid first orb
	/// moves it to 2 (50). A valid second orb makes it 3, which is at least 2 + 1, so it jumps to
	/// index 4 (100) and bonding is enabled. An orb that fails validation stays in its slot, but
	/// the index does not move.
	/// </summary>
	public void PutItem(SOItem item){
		switch(Phase){
		case PetcubatorPhaseType.CardPhase :
			Phase = PetcubatorPhaseType.OrbPhase;
			cardSlot.GetComponent<PetcubatorSlotHandler> ().Item = item;

			if (item != null) {
				CardItem itemCard = item as CardItem;
				SetOrbActiveCount (itemCard.orbList.Count);
			}
			CurrentFluidPhase = 1;
			break;
		case PetcubatorPhaseType.OrbPhase :
			if (item != null) {

				// At the last index all orbs are in, so the index is pulled back to the card's orb
				// count and the new orb replaces the one in the card's last orb slot.
				if (CurrentFluidPhase == fluidPhase.Count - 1) {	
					CardItem itemCard = cardSlot.GetComponent<PetcubatorSlotHandler> ().Item as CardItem;
					CurrentFluidPhase = itemCard.orbList.Count;
				}

				orbSlots [CurrentFluidPhase - 1].GetComponent<PetcubatorSlotHandler> ().Item = item;

				if (ValidateOrbRequirement(item as OrbItem)) {
					CurrentFluidPhase++;

					CardItem itemCard = cardSlot.GetComponent<PetcubatorSlotHandler> ().Item as CardItem;
					if (CurrentFluidPhase >= itemCard.orbList.Count + 1) {
						CurrentFluidPhase = fluidPhase.Count - 1;
					}
				}
			}
			break;
		}
	}

	private void SetOrbActiveCount(int count){
		int i = 0;
		foreach (GameObject slot in orbSlots) {
			if (i++ < count) {
				slot.GetComponent<Toggle> ().interactable = false;
				slot.SetActive (true);	
			} else {
				slot.SetActive (false);	
			}
		}
	}

	/// <summary>
	/// Returns true only if the card lists the orb and every shown, interactable orb slot holds an
	/// orb without exceeding its listed count. A reached but still empty slot fails the check.
	/// </summary>
	private bool ValidateOrbRequirement(OrbItem currOrb)
	{
		//validation only for orb phase
		if (Phase == PetcubatorPhaseType.CardPhase)
			return false;

		CardItem itemCard = cardSlot.GetComponent<PetcubatorSlotHandler> ().Item as CardItem;

		if (itemCard == null)
			return false;

		if (!itemCard.orbList.Contains (currOrb))
			return false;


		// Counts required orbs by their ToString text, e.g. a list A, A, B gives A = 2 and B = 1.
		// A third A in the slots drives A to -1 and fails.
		Dictionary<string,int> orbDic = new Dictionary<string, int> ();
		foreach (OrbItem orb in itemCard.orbList) {
			if (!orbDic.ContainsKey (orb.ToString ())) {
				orbDic.Add (orb.ToString (), 0);	
			}

			orbDic [orb.ToString ()]++;
		}


		foreach (GameObject slot in orbSlots) {
			if (slot.GetComponent<Toggle> ().interactable &&
				slot.activeSelf) {
				OrbItem currSlotOrb = slot.GetComponent<PetcubatorSlotHandler> ().Item as OrbItem;

				if (currSlotOrb == null)
					return false;
				
				orbDic [currSlotOrb.ToString ()]--;
				if (orbDic [currSlotOrb.ToString ()] < 0)
					return false;
			}
		}

		return true;
	}

	private void UpdateFluidProgress()
	{
		fluidProgress.GetComponent<Slider>().value = fluidPhase[CurrentFluidPhase];

		if (fluidProgress.GetComponent<Slider>().value == fluidProgress.GetComponent<Slider>().maxValue) {
			bondingButton.GetComponent<Button>().interactable = true;
		} else {
			bondingButton.GetComponent<Button>().interactable = false;
		}
	}

	private void InitSlotButtons(){
		cardSlot.GetComponent<Toggle> ().onValueChanged.AddListener (HandlerCardButtonOnValueChanged);
		orbSlots [0].GetComponent<Toggle> ().onValueChanged.AddListener (HandlerOrb1ButtonOnValueChanged);
		orbSlots [1].GetComponent<Toggle> ().onValueChanged.AddListener (HandlerOrb2ButtonOnValueChanged);
		orbSlots [2].GetComponent<Toggle> ().onValueChanged.AddListener (HandlerOrb3ButtonOnValueChanged);
	}

	private void HandlerCardButtonOnValueChanged(bool val)
	{
		if (!val)
			return;

		Phase = PetcubatorPhaseType.CardPhase;
		// Writes the backing field instead of the property, skipping the setter's Toggle
		// switching. RefreshOrbSlot then updates the Slider. The orb handlers below do the same
		// with indices 1, 2 and 3.
		_currentFluidPhase = 0;

		RefreshOrbSlot ();
	}

	private void HandlerOrb1ButtonOnValueChanged(bool val)
	{
		if (!val)
			return;

		Phase = PetcubatorPhaseType.OrbPhase;
		_currentFluidPhase = 1;

		RefreshOrbSlot ();
	}

	private void HandlerOrb2ButtonOnValueChanged(bool val)
	{
		if (!val)
			return;

		Phase = PetcubatorPhaseType.OrbPhase;
		_currentFluidPhase = 2;

		RefreshOrbSlot ();
	}

	private void HandlerOrb3ButtonOnValueChanged(bool val)
	{
		if (!val)
			return;

		Phase = PetcubatorPhaseType.OrbPhase;
		_currentFluidPhase = 3;

		RefreshOrbSlot ();
	}

	/// <summary>
	/// Index 0 clears the card and hides every orb slot. An index below the last entry empties that
	/// orb slot and all later ones and disables the later ones. With three slots and index 2,
	/// orbSlots[2] and orbSlots[1] are emptied, orbSlots[2] is disabled and orbSlots[0] is
	/// untouched. At the last index nothing is cleared.
	/// </summary>
	private void RefreshOrbSlot()
	{
		if (CurrentFluidPhase <= 0) {
			cardSlot.GetComponent<PetcubatorSlotHandler> ().Item = null;
			SetOrbActiveCount (0);

		} else if (CurrentFluidPhase < fluidPhase.Count - 1) {  
			for (int i = orbSlots.Count - 1; i >= CurrentFluidPhase - 1; i--) {
				i = Mathf.Clamp (i, 0, orbSlots.Count - 1);

				if (orbSlots [i].activeSelf) {
					orbSlots [i].GetComponent<PetcubatorSlotHandler> ().Item = null;
				}

				if (i != CurrentFluidPhase - 1) {
					orbSlots [i].GetComponent<Toggle> ().interactable = false;
				}
			}
		}
		UpdateFluidProgress();
	}
}
