/*
 * Shows the level and four combat stats of the creature returned by PartyManager's
 * GetRoubStatistic in TextMeshPro fields. It refreshes once on Start and again whenever
 * UpdateRoubStatistics is called. Before formatting, it recalculates modifiers from the passive
 * skill of the petticle equipped at index 6. Each stat is then coloured green when its modifier is
 * positive, red when negative, and left plain when zero.
 */
using UnityEngine;
using TMPro;
using Alriria.Core;

/// <summary>
/// Player stats displayer. To be attached to the gameobject containing player stats to be displayed.
/// E.g. Player stats page
/// </summary>
public class PlayerStatsDisplayer : MonoBehaviour {

	private PlayerCreatureModel roubPCM;
	public TextMeshProUGUI textLvl, textHP, textDMG, textDEF, textACC;

	private void Start(){
		UpdateRoubStatistics ();
	}

	public void UpdateRoubStatistics ()
	{
		roubPCM = PartyManager.shared().GetRoubStatistic ();
		// With no statistic returned, every field keeps its previous text.
		if (roubPCM == null)
			return;
		
		string strLvl = "Lv.\n<size=44><b>" + roubPCM.Level.ToString() + "</b></size>";

		textLvl.text = strLvl;

		SOPetticleRif petticleRif = null;

		// An empty entry at index 6 leaves passiveSkill null, and that null is still passed to
		// CalculateModifier.
		PetticleItem petticleItem = PetticleManager.shared().GetEquippedPetticles2()[6];
		if (petticleItem != null) {
			petticleRif = petticleItem.SOPetticleRif;	
		}

		SOSkill passiveSkill = null;
		if (petticleRif != null) {
			passiveSkill = petticleRif.passiveSkill;
		}

		// Must run before the Mod values and stats below are read, since both the colours and the
		// numbers depend on it.
		roubPCM.CalculateModifier (passiveSkill);

		int modHp = roubPCM.MaxHpMod;
		float modDef = roubPCM.DefMod;
		float modAtk = roubPCM.AtkMod;
		float modAcc = roubPCM.AccMod;

		// HP
		if (modHp > 0) {
			// "F0" prints no decimal places.
			textHP.text = "<color=#00FF00>" + roubPCM.MaxHp.ToString ("F0") + "</color>";
		} else if (modHp < 0) {
			textHP.text = "<color=#FF0000>" + roubPCM.MaxHp.ToString ("F0") + "</color>";
		} else {
			textHP.text = roubPCM.MaxHp.ToString ("F0");
		}

		// DEF
		if (modDef > 0) {
			textDEF.text = "<color=#00FF00>" + roubPCM.Defense.ToString ("F0") + "</color>";
		} else if (modDef < 0) {
			textDEF.text = "<color=#FF0000>" + roubPCM.Defense.ToString ("F0") + "</color>";
		} else {
			textDEF.text = roubPCM.Defense.ToString ("F0");
		}

		// DMG
		if (modAtk > 0) {
			textDMG.text = "<color=#00FF00>" + roubPCM.Attack.ToString ("F0") + "</color>";
		} else if (modAtk < 0) {
			textDMG.text = "<color=#FF0000>" + roubPCM.Attack.ToString ("F0") + "</color>";
		} else {
			textDMG.text = roubPCM.Attack.ToString ("F0");
		}

		// ACC
		if (modAcc > 0) {
			textACC.text = "<color=#00FF00>" + roubPCM.Accuracy.ToString ("F0") + "</color>";
		} else if (modAcc < 0) {
			textACC.text = "<color=#FF0000>" + roubPCM.Accuracy.ToString ("F0") + "</color>";
		} else {
			textACC.text = roubPCM.Accuracy.ToString ("F0");
		}
	}
}
