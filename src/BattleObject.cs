/*
 * Base battle participant that tracks busy, alive and status flags, applies incoming damage, heals
 * and skill or item effects to its BaseCreatureModel, and reports back to a BattleManager.
 * GetDamage feeds the model, fires BattleObject_OnHit, shows popups, notifies the manager and then
 * asks checkHealth whether the object died. Subclasses override the virtual hooks for timing,
 * attacks and animations. isDone is called when an action finishes so the manager is told and a
 * living object is released from isBusy.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleObject : MonoBehaviour
{

	public delegate void BattleObjectDelegate (GameObject sender);

	public event BattleObjectDelegate BattleObject_OnHit;

	public bool isBusy; // busy untuk skill yang memiliki durasi, tidak busy untuk skill tanpa durasi
	public BaseCreatureModel creatureModel;
	/// <summary>
	/// Setting a non-null model also pushes it to the StatsViewer on this object, so this object
	/// needs a StatsViewer component.
	/// </summary>
	public BaseCreatureModel creatureStats { get { return (creatureModel);} set { creatureModel = value; if (creatureModel != null) GetComponent<StatsViewer>().creatureModel = creatureModel; } }
	public Transform hitPosition;
	public Transform castPosition;
	public bool isConfuse;
	public bool isFreeze;
	public bool isBlind;
	public BattleManager battleManagerDelegate;
	public bool isAlive;

	// Use this for initialization
	protected void Awake ()
	{
		
		isBusy = false;
		isAlive = true;
	}
	// Use this for initialization
	public virtual void StartBattle ()
	{
		isBusy = false;
	}
	// Update is called once per frame
	void Update ()
	{

		UpdateBattleTime ();
	}

	protected virtual void UpdateBattleTime ()
	{

	}

	protected virtual void DoReady ()
	{

	}

	protected virtual void DoDead ()
	{
		RemoveAllStatusEffect ();
	}

	/// <summary>
	/// The manager is notified even for a dead object; only a living one is released from isBusy.
	/// </summary>
	public void isDone ()
	{
		battleManagerDelegate.battleObjectIsDone (gameObject);

		if (isAlive == false) {
			return;
		}

		isBusy = false;
	}

	/// <summary>
	/// Returns true when the object is dead after the hit. A busy or dead object ignores the hit
	/// and returns false. A negative damage counts as a miss: 0 damage is applied and a "Miss !"
	/// popup replaces the red number.
	/// </summary>
	public virtual bool GetDamage (int damage)
	{

		if (isAlive == false || isBusy) {//isBusy untuk memastikan tidak terlalu banyak dalam 1 skill tervisualisasi
			return false;
		}

		DamageDetail newDamaage = new DamageDetail ();
		newDamaage.damageValue = damage < 0 ? 0 : damage;

		creatureStats.TookDamage (newDamaage.damageValue);

		if (BattleObject_OnHit != null) {
			BattleObject_OnHit (gameObject);
		}

		DoDamageAnimation ();

		if (damage < 0)
			CreatePopupText ("Miss !", Color.white, false);
		else if (newDamaage.effectivity == DamageEffectivity.VeryEffective)
			CreatePopupText ("Very Effective !", Color.white, false);
		else if (newDamaage.effectivity == DamageEffectivity.NotEfffective)
			CreatePopupText ("Not Effective !", Color.white, false);

		if (damage >= 0)
			CreatePopupText (newDamaage.damageValue.ToString (), Color.red, true);



		battleManagerDelegate.BattleObjectGetDamage (this);

		return (checkHealth ());
	}

	public virtual void GetHeal (int value)
	{

		// Healing goes through TookDamage with the value negated.
		creatureStats.TookDamage (-value);

		CreatePopupText (value.ToString (), Color.green);
	}

	protected virtual void DoDamageAnimation ()//saat mencipta damage
	{

		Debug.Log ("BattleObject :: DoDamageAnimation");
	}

	protected virtual void DoRecievedDamageAnimation ()//saat mendapatkan damage
	{
		GetComponent<MovementController>().animator.SetTrigger ("DoRecievedDamage");
	}

	/// <summary>
	/// Only Confuse and Freeze status controllers among the children are stopped; any other status
	/// controller is left running.
	/// </summary>
	void RemoveAllStatusEffect ()//jika dead, hilangkan semua efek
	{
		BattleSkill_StatusChange[] scs = GetComponentsInChildren<BattleSkill_StatusChange> ();

		foreach (BattleSkill_StatusChange sc in scs) {

			if (sc.GetSkillModifier () == AttributeType.StatusConfuse) {
				sc.StopSkill ();
			} else if (sc.GetSkillModifier () == AttributeType.StatusFreeze) {
				sc.StopSkill ();
			}
		}
	}

	/// <summary>
	/// The after-effect vfx is spawned only on the first application, when status is true and the
	/// flag is not already set. Immunity only blocks turning a status on; a false status always
	/// clears it. Blind has no vfx.
	/// </summary>
	public virtual void BattleSkill_OnStatusChange (BattleSkill_StatusChange controller, SOSkill soSkill, bool status)
	{
		if (!isAlive)
			return;
		switch (soSkill.skillModifier) {
		case AttributeType.StatusConfuse:
			//efek saat pertama kali kena
			if (soSkill.skillBattleVfxSet.vfxSkillAfterEffect && !isConfuse && status) {
				GameObject newVfxConfusion = (GameObject)GameObject.Instantiate (soSkill.skillBattleVfxSet.vfxSkillAfterEffect);
				if (BattleVfxContainer.shared ()) {
					newVfxConfusion.transform.transform.SetParent (BattleVfxContainer.shared ().transform);
				}
				newVfxConfusion.transform.position = transform.position;
				controller.AddEffect (newVfxConfusion);
			}
			//impune
			if (creatureStats.ImmuneConfuse == false || status == false) {
				isConfuse = status;
			}
			break;
		case AttributeType.StatusFreeze:
			//efek saat pertama kali kena
			if (soSkill.skillBattleVfxSet.vfxSkillAfterEffect && !isFreeze && status) {
				GameObject newVfxFreeze = (GameObject)GameObject.Instantiate (soSkill.skillBattleVfxSet.vfxSkillAfterEffect);
				if (BattleVfxContainer.shared ()) {
					newVfxFreeze.transform.transform.SetParent (BattleVfxContainer.shared ().transform);
				}
				newVfxFreeze.transform.position = transform.position;
				controller.AddEffect (newVfxFreeze);
			}
			//impune
			if (creatureStats.ImmuneFreeze == false || status == false) {
				isFreeze = status;
			}

			break;
		case AttributeType.StatusBlind:
			//impune
			if (creatureStats.ImmuneBlind == false || status == false) {
				isBlind = status;
			}
			break;

		}
	}

	public virtual void BattleSkill_OnSkillStatisticChange (BattleSkill_StatisticChange controller, SOSkill soSkill, bool status)
	{
		if (!isAlive)
			return;
		if (soSkill.skillModifier == AttributeType.Hp) {

			float skillValue;
			// Percentage values scale MaxHp: with MaxHp 200 and skillValue -0.1, skillValue
			// becomes -20 and GetDamage(20) is called; a result of exactly 0 does nothing.
			if (soSkill.skillValueType == AttributeValueType.PercentageValue) {
				skillValue = (creatureModel.MaxHp) * soSkill.skillValue;
			} else {
				skillValue = soSkill.skillValue;
			}

			if (skillValue < 0) {
				GetDamage ((int)(-skillValue));
			} else if (skillValue > 0) {
				GetHeal ((int)(skillValue));
			}
		} else {
			// Non-Hp modifiers go to the model with the second argument true exactly when status
			// is false.
			creatureStats.SkillModifier (soSkill, status == false);
		}

	}

	public virtual void BattleSkill_OnItemStatisticChange (BattleSkill_StatisticChange controller, PotionItem item, bool status)
	{
		if (!isAlive)
			return;
		creatureStats.SkillModifier (item, status == false);
	}

	public void CreatePopupText (string text, Color textColor, bool isDamage = true, float delay = 0)
	{
		// Children already in OtherPanel are counted before the new popup is added, so each popup
		// sits 0.6 higher than the last: with two existing, the new one goes to y = 1.2.
		int count = this.transform.FindChild ("HUDCanvas").FindChild ("OtherPanel").childCount;
		//Instantiate popup text prefabs at uicanvas transform
		GameObject popupMsg = (GameObject)GameObject.Instantiate (Alriria.Core.SingletonMonoBehaviour<PrefabLibrary>.shared ().prefabPopupText, Vector3.zero, Quaternion.identity);
		popupMsg.GetComponent <RectTransform>().SetParent (this.transform.FindChild ("HUDCanvas").FindChild("OtherPanel").GetComponent<RectTransform>());
		popupMsg.GetComponent <RectTransform>().localPosition = new Vector3 (0, (count) * 0.6f, 0);
		popupMsg.transform.localEulerAngles = Vector3.zero;

		popupMsg.transform.Find ("PopupText").GetComponent <Text>().color = textColor;
		popupMsg.transform.Find ("PopupText").GetComponent <Text>().text = text;

		if (isDamage) {
			popupMsg.GetComponent<PopupMessage> ().StartPopup (true, 1, 0);
		} else {
			popupMsg.GetComponent<PopupMessage> ().StartPopup (false, 1, .5f);
		}

	}

	/// <summary>
	/// Returns true if the object was already dead or its Hp is 0 or less, calling DoDead in the
	/// latter case; otherwise plays the received-damage animation and returns false.
	/// </summary>
	protected virtual bool checkHealth ()
	{
		if (isAlive == false) {
			return (true);
		}
		if (creatureStats.Hp <= 0) {
			DoDead ();
			return (true);
		} else {
			DoRecievedDamageAnimation ();
		}

		return (false);
	}

	/// <summary>
	/// Reports paused when no manager is set or while busy; otherwise follows the manager's pause
	/// flag.
	/// </summary>
	public bool getIsPause ()
	{
		if (battleManagerDelegate == null) {
			return true;
		}
		if (isBusy) {
			return (true);
		}

		return battleManagerDelegate.isBattlePause;
	}

	public bool GetIsAlive ()
	{
		return (isAlive);
	}

	protected void PlaySound (AudioClip audioClip)
	{
		if (audioClip == null) {
			return;
		}

		AudioSource audioSource = GetComponent<AudioSource> ();

		if (audioSource != null) {
			audioSource.clip = audioClip;
			// A spatialBlend of 0 plays the clip as 2D sound regardless of position.
			audioSource.spatialBlend = 0;
			audioSource.Play ();
		}
	}
}
