/*
 * Shows the current player statistics next to a preview of them with a different weapon equipped.
 * ResetChanges loads the stats from PartyManager and keeps a clone as the preview. DoUpdate writes
 * the current values, then UpdateChangedStatus puts ItemToEquipped on the clone and writes its
 * values and comparison marks. Until ResetChanges has run, DoUpdate does nothing.
 */
using UnityEngine;
using Alriria.Core;

public class PlayerStatisticViewer : MonoBehaviour {

	public StatusAttributeHandler Level;
	public StatusAttributeHandler HP;
	public StatusAttributeHandler EXP;
	public StatusAttributeHandler STR;
	public StatusAttributeHandler DEX;
	public StatusAttributeHandler VIT;
	public StatusAttributeHandler Damage;
	public StatusAttributeHandler Accuracy;
	public StatusAttributeHandler Defense;
	public StatusAttributeHandler Speed;

	private PlayerCreatureModel RoubStats;
	private PlayerCreatureModel NewRoubStats;

    /// <summary>
    /// Weapon applied to the preview clone; ResetChanges sets it to the current weapon, so the
    /// preview starts equal to the current stats.
    /// </summary>
    public EquipmentItem ItemToEquipped;

    void Start () {
	
	}
	
	public void ResetChanges() {
		RoubStats = PartyManager.shared ().GetRoubStatistic ();
		// The clone is the only copy UpdateChangedStatus changes, which keeps RoubStats as the
		// baseline.
		NewRoubStats = RoubStats.Clone ();
        ItemToEquipped = RoubStats.Weapon;

		DoUpdate ();
	}

	public void DoUpdate () {
		if (RoubStats == null)
			return;

		if (Level != null)
			Level.CurrentValue = RoubStats.Level.ToString ();
		if(HP != null)
			HP.CurrentValue = RoubStats.Hp.ToString () + "/" + RoubStats.MaxHp.ToString();
		if(EXP != null)
            EXP.CurrentValue = RoubStats.Experience.ToString() + "/" + RoubStats.ToNextLevelExp.ToString();
		if (Damage != null)
			Damage.CurrentValue = RoubStats.Attack.ToString ();
		if (Accuracy != null)
			Accuracy.CurrentValue = RoubStats.Accuracy.ToString();
		if (Defense != null)
			Defense.CurrentValue = RoubStats.Defense.ToString();
		if (Speed != null)
			Speed.CurrentValue = RoubStats.Speed.ToString ("0.0");

        UpdateChangedStatus();
	}

	private void UpdateChangedStatus () {
		if (NewRoubStats == null)
			return;

        if(NewRoubStats.Weapon != ItemToEquipped)
            NewRoubStats.Weapon = ItemToEquipped;

		if (Level != null) {
			Level.NextValue = NewRoubStats.Level.ToString ();
			Level.CompareValue(RoubStats.Level, NewRoubStats.Level);
		}
		if(HP != null) {
			HP.NextValue = NewRoubStats.Hp.ToString () + "/" + NewRoubStats.MaxHp.ToString();
			// HP is compared by MaxHp rather than by current Hp.
			HP.CompareValue(RoubStats.MaxHp, NewRoubStats.MaxHp);
		}
		if (Damage != null) {
			Damage.NextValue = NewRoubStats.Attack.ToString ();
			Damage.CompareValue(RoubStats.Attack, NewRoubStats.Attack);
		}
		if (Accuracy != null) {
			Accuracy.NextValue = NewRoubStats.Accuracy.ToString();
			Accuracy.CompareValue(RoubStats.Accuracy, NewRoubStats.Accuracy);
		}
		if (Defense != null) {
			Defense.NextValue = NewRoubStats.Defense.ToString();
			Defense.CompareValue(RoubStats.Defense, NewRoubStats.Defense);
		}
		if (Speed != null) {
			Speed.NextValue = NewRoubStats.Speed.ToString ("0.0");
			// Speed uses the smaller-is-better comparison, unlike the other stats.
			Speed.CompareValueSmallerBetter(RoubStats.Speed, NewRoubStats.Speed);
		}
	}
}
