/*
 * Shows a creature's current stats next to a preview with a candidate equipment item. ResetChanges
 * reads the stats from PartyManager and keeps a clone. Setting ItemToEquipped redraws the current
 * values from the original, sets the item as Weapon on the clone, and shows the clone's values
 * compared with the original. Each attribute panel is optional and skipped when unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerStatusViewer : MonoBehaviour {

	public GameObject LevelAttribute;
	public GameObject HPAttribute;
	public GameObject XPAttribute;
	public GameObject DMGAttribute;
	public GameObject SPDAttribute;
	public GameObject DEFAttribute;
	public GameObject ACCAttribute;

	/// <summary>
	/// RoubStats is only read for display. NewRoubStats is the clone whose Weapon is changed for
	/// the preview.
	/// </summary>
	private PlayerCreatureModel RoubStats;
	private PlayerCreatureModel NewRoubStats;

	public EquipmentItem ItemToEquipped{
		get{ return itemToEquipped; }
		set{ 
			itemToEquipped = value;
			UpdateStatistic ();
		}
	}
	private EquipmentItem itemToEquipped;


	void Start()
	{
		ResetChanges ();
	}

	public void ResetChanges()
	{
		RoubStats = PartyManager.shared ().GetRoubStatistic ();
		// With no stats the method stops early, and UpdateStatistic then shows nothing.
		if (RoubStats == null)
			return;

		NewRoubStats = RoubStats.Clone ();
		// Starting with the current weapon makes the preview match the current stats until another
		// item is assigned.
		ItemToEquipped = RoubStats.Weapon;
	}

	public void UpdateStatistic()
	{
		if (RoubStats == null)
			return;

		if (LevelAttribute != null) {
			LevelAttribute.GetComponent<Text> ().text = "Lvl " + RoubStats.Level.ToString ();
		}

		if (HPAttribute != null) {
			HPAttribute.GetComponent<BarAttributePanelViewer> ().CurrentValue = RoubStats.Hp.ToString ();
			HPAttribute.GetComponent<BarAttributePanelViewer> ().MaxValue = RoubStats.MaxHp.ToString ();
		}

		if (XPAttribute != null) {
			XPAttribute.GetComponent<BarAttributePanelViewer> ().CurrentValue = RoubStats.Experience.ToString ();
			XPAttribute.GetComponent<BarAttributePanelViewer> ().MaxValue = RoubStats.ToNextLevelExp.ToString ();
		}

		if (DMGAttribute != null) {
			// Attack and Speed are shown with one decimal, e.g. 12.345 as 12.3. The other values
			// use default formatting.
			DMGAttribute.GetComponent<AttributePanelViewer> ().CurrentValue = RoubStats.Attack.ToString ("0.0");
		}

		if (ACCAttribute != null) {
			ACCAttribute.GetComponent<AttributePanelViewer> ().CurrentValue = RoubStats.Accuracy.ToString ();
		}

		if (DEFAttribute != null) {
			DEFAttribute.GetComponent<AttributePanelViewer> ().CurrentValue = RoubStats.Defense.ToString ();
		}

		if (SPDAttribute != null) {
			SPDAttribute.GetComponent<AttributePanelViewer> ().CurrentValue = RoubStats.Speed.ToString ("0.0");
		}

		UpdateChangedStatus ();
	}

	private void UpdateChangedStatus()
	{
		if (NewRoubStats == null)
			return;

		// The candidate item is set as Weapon on NewRoubStats, and the values read from it
		// afterwards are shown as next values.
		if (NewRoubStats.Weapon != ItemToEquipped) {
			NewRoubStats.Weapon = ItemToEquipped;
		}

		if (HPAttribute != null) {
			HPAttribute.GetComponent<AttributePanelViewer> ().NextValue = NewRoubStats.MaxHp.ToString ();
			HPAttribute.GetComponent<AttributePanelViewer> ().CompareValue (RoubStats.MaxHp, NewRoubStats.MaxHp);
		}

		if (DMGAttribute != null) {
			DMGAttribute.GetComponent<AttributePanelViewer> ().NextValue = NewRoubStats.Attack.ToString("0.0");
			DMGAttribute.GetComponent<AttributePanelViewer> ().CompareValue (RoubStats.Attack, NewRoubStats.Attack);
		}

		if (ACCAttribute != null) {
			ACCAttribute.GetComponent<AttributePanelViewer> ().NextValue = NewRoubStats.Accuracy.ToString();
			ACCAttribute.GetComponent<AttributePanelViewer> ().CompareValue (RoubStats.Accuracy, NewRoubStats.Accuracy);
		}

		if (DEFAttribute != null) {
			DEFAttribute.GetComponent<AttributePanelViewer> ().NextValue = NewRoubStats.Defense.ToString();
			DEFAttribute.GetComponent<AttributePanelViewer> ().CompareValue (RoubStats.Defense, NewRoubStats.Defense);
		}

		if (SPDAttribute != null) {
			SPDAttribute.GetComponent<AttributePanelViewer> ().NextValue = NewRoubStats.Speed.ToString("0.0");
			// Speed uses the smaller-is-better comparison, unlike the other attributes.
			SPDAttribute.GetComponent<AttributePanelViewer> ().CompareValueSmallerBetter (RoubStats.Speed, NewRoubStats.Speed);
		}
	}
}
