/*
 * Positions a tutorial highlight over a battle element chosen by step. Init asks the BattleManager
 * for that object, moves this RectTransform to its screen position plus offset and scales the hole
 * button, then hands over to the base step. When no BattleManager or no matching object exists, it
 * logs an error and advances to the next step instead.
 */
using UnityEngine;
using System;

public class BattleTutorialStepController : TutorialStepController {

	[Header("--Battle--")]
	public BattleSteps step;
	GameObject focusedObject;

	public Vector3 offset = Vector3.zero;
	public Vector3 scale = Vector3.one;

	public enum BattleSteps
	{
		GetActivePetticle1,
		GetActivePetticle2,
		GetActivePetticle3,
		GetSupportPetticle3,
		GetPassivePetticle1,
		GetEnemyLeader,
		GetEnemyMinion,
		GetPotion,
		GetPotionCooldown,
		GetRoub,
		GetRoubHP,
		getEnemyMinionHP,
	}

	public override void Init ()
	{
		if (BattleManager.shared () == null) {
			Debug.LogError ("There is No Battle Manager Exist in the Hierarchy");
			NextStep ();
			return;
		}

		bool isHpObj = false;
		focusedObject = null;
		switch (step) {
            case BattleSteps.GetActivePetticle1:
                focusedObject = BattleManager.shared().getPetticle(0);
                break;

            case BattleSteps.GetActivePetticle2:
                focusedObject = BattleManager.shared().getPetticle(1);
                break;

            case BattleSteps.GetActivePetticle3:
                focusedObject = BattleManager.shared().getPetticle(2);
                break;

            case BattleSteps.GetSupportPetticle3:
                focusedObject = BattleManager.shared().getSupportPetticle(2);
                break;

            case BattleSteps.GetPassivePetticle1:
                focusedObject = BattleManager.shared().getPassivePetticle();
                break;

            case BattleSteps.GetEnemyLeader:
                focusedObject = BattleManager.shared().getEnemyLeader();
                break;

            case BattleSteps.GetEnemyMinion:
                // The minion is fetched at index 1, the same index used for its HP bar under
                // getEnemyMinionHP.
                focusedObject = BattleManager.shared().getEnemy(1);
                break;

            case BattleSteps.GetRoub:
                focusedObject = BattleManager.shared().getRoub();
                break;

            case BattleSteps.GetPotion:
                focusedObject = BattleManager.shared().getPotion(0);
                break;
            case BattleSteps.GetPotionCooldown:
                focusedObject = BattleManager.shared().getPotionCoolDown();
                break;

            case BattleSteps.GetRoubHP:
                focusedObject = BattleManager.shared().getRoubHpObject();
                // Flags HP bars so the UI-position override below is skipped and they keep the
                // camera-projected point.
                isHpObj = true;
                break;
            case BattleSteps.getEnemyMinionHP:
                focusedObject = BattleManager.shared().getEnemyHpObject(1);
                isHpObj = true;
                break;
        }

		if (focusedObject == null) {
			Debug.LogError(step.ToString() + " Focused Object Not Found");
			NextStep();
			return;
		}

		// Projects the world position to screen pixels and drops depth, so an object at screen
		// (400, 300) puts the highlight there before the offset is added.
		Vector2 p = (Vector2) Camera.main.WorldToScreenPoint(focusedObject.transform.position);
		this.GetComponent<RectTransform>().position = p;
		this.transform.position += offset;

		this.holeButton.transform.localScale = this.scale;

		// UI objects already carry screen-space positions, so their RectTransform position
		// replaces the projected one, offset included.
		if (focusedObject.GetComponent<RectTransform> () != null && !isHpObj) {
			this.GetComponent<RectTransform> ().position = focusedObject.GetComponent<RectTransform> ().position;
		}

		// Base initialisation runs only after positioning and is skipped on the early-exit paths
		// that call NextStep.
		base.Init ();
	}




}
