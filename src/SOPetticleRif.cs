using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using Alriria.Core;
using SmartLocalization;

/// <summary>
/// Pettycle serialization file 
/// </summary>
[Serializable]
public class SOPetticleRif : BaseObject {

	/// <summary>
	/// The chemical formula.
	/// </summary>
	public string chemicalFormula;

    /// <summary>
    /// The level.
    /// </summary>
    public int level;

	/// <summary>
	/// The item description key.
	/// </summary>
	public string itemDescriptionKey;

	/// <summary>
	/// The petticle name key.
	/// </summary>
	public string objectName;

	/// <summary>
	/// The petticle sprite.
	/// </summary>
	public string objectSpriteName;

	/// <summary>
	/// The petticle model.
	/// </summary>
	public string objectModelName;

	/// <summary>
	/// The molecular formula name.
	/// </summary>
	public string molecularFormulaName;

	/// <summary>
	/// The petticle atomic model.
	/// </summary>
	public GameObject objectAtomicStructure;

	/// <summary>
	/// The petticle bonding model ( like Harvester model attack )
	/// </summary>
	public GameObject objectBondingModel;

	/// <summary>
	/// The petticle bonding model ( like Harvester AOE explosion )
	/// </summary>
	public GameObject objectVFXBondingModel;

	/// <summary>
	/// The petticle bonding sound
	/// </summary>
	public AudioClip audioAttack = null;

	/// <summary>
	/// The type of the petticle.
	/// </summary>
	public PetticleBondingType petticleType;

	/// <summary>
	/// The time needed to perform an action.
	/// </summary>
	public float actionCooldownTime;

	/// <summary>
	/// The action point.
	/// </summary>
	public int actionPoint;

	/// <summary>
	/// The petticle damage multiplier.
	/// </summary>
	public float petticleDamageMultiplier;
	
	/// <summary>
	/// The normal damage VFX.
	/// </summary>
	public BattleVfxSet normalDamageVfx = null;
	
	/// <summary>
	/// The active skill.
	/// </summary>
	public SOSkill activeSkill = null;

	/// <summary>
	/// The passive skill.
	/// </summary>
	public SOSkill passiveSkill = null;

	/// <summary>
	/// The list of petticle combination.
	/// </summary>
	public List<PetticleComboRif> petticleCombo;

	/// Get the model of the petticle. Load the petticle with path at Resources/Prefabs/Creature/Petticle/ + objectModelName.
	/// <value>The model of the petticle.</value>
	public GameObject objectModel {
		// The null return is keyed on chemicalFormula, not on objectModelName. An empty formula
		// means no model is loaded even when a model name is set.
		get {
			if (chemicalFormula == string.Empty)
				return null;

			// For example, objectModelName "Water" loads "Prefabs/Creature/Petticle/Water". A
			// missing prefab yields null.
			string modelPath = "Prefabs/Creature/Petticle/" + objectModelName;
			return Resources.Load (modelPath) as GameObject;
		}
	}

	/// Gets the generic ID. The ID of petticle can be used to search other petticle type based on this petticle to generate synthesized id.
	/// <returns>The generic ID.</returns>
	public string GetGenericID() {
		// Drops the last four characters of the ID. For example, "H2O_Lv01" gives "H2O_". The ID
		// must be at least four characters long, or Substring throws.
		return objectID.Substring(0, objectID.Length - 4);
	}

	/// <summary>
	/// Gets the name of the petticle.
	/// </summary>
	/// <returns>The petticle name.</returns>
	public string GetPetticleName() {
		return LanguageManager.Instance.GetTextValue(objectName);
	}

	/// <summary>
	/// Gets the description of the petticle.
	/// </summary>
	/// <returns>The petticle description.</returns>
	public string GetPetticleDescription() {
		return LanguageManager.Instance.GetTextValue(itemDescriptionKey);
	}

	/// Get the molecular formula sprite. Load sprite from Resources/UI/PetticleMolecularFormula/ + molecularFormulaName.
	/// <returns>The molecular formula sprite.</returns>
	public Sprite GetMolecularFormulaSprite()
	{
		// A missing sprite is logged and null is returned, so callers must accept null.
		string spritePath = "UI/PetticleMolecularFormula/" + molecularFormulaName;

		Sprite sprite = Resources.Load<Sprite>(spritePath);

		if (sprite == null)
		{
			Debug.LogError(objectName + " : " + "Can't load objectSprite at path : " + spritePath);
		}

		return sprite;
	}

	/// Get the petticle sprite thumbnail ("THUMB.").
	/// <returns>The petticle sprite thumbnail.</returns>
	public Sprite GetPetticleSpriteThumbnail()
	{
		// Thumbnails and full sprites share the folder "UI/PetticleSprites/" and differ only by
		// their prefix.
		string spritePath = "UI/PetticleSprites/THUMB." + objectSpriteName;
		Sprite sprite = Resources.Load<Sprite>(spritePath);

        if (sprite == null)
		{
			Debug.LogError(objectName + " : " + "Can't load sprite thumbnail at path : " + spritePath);
		}

		return sprite;
	}

	/// Gets the petticle sprite rounded thumbnail ("THUMBROUNDED.").
	/// <returns>The petticle sprite thumbnail rounded.</returns>
	public Sprite GetPetticleSpriteThumbnailRounded()
	{
		string spritePath = "UI/PetticleSprites/THUMBROUNDED." + objectSpriteName;
		Sprite sprite = Resources.Load<Sprite>(spritePath);
		
		if (sprite == null)
		{
			Debug.LogError(objectName + " : " + "Can't load sprite thumbnail at path : " + spritePath);
		}
		
		return sprite;
	}

	/// Get the petticle sprite full ("FULL.").
	/// <returns>The petticle sprite full.</returns>
	public Sprite GetPetticleSpriteFull()
	{
		string spritePath = "UI/PetticleSprites/FULL." + objectSpriteName;
		Sprite sprite = Resources.Load<Sprite>(spritePath);

		if (sprite == null)
		{
			Debug.LogError(objectName + " : " + "Can't load full sprite at path : " + spritePath);
		}

		return sprite;
	}

	/// Get the petticle standing object sprite. Load standing object sprite from Resources/UI/PetticleSpriteFull/FULL. + objectSpriteName.
	/// <returns>The petticle standing object sprite.</returns>
	public Sprite GetPetticleStandingObjectSprite() {
		// This reads from "UI/PetticleSpriteFull/", a different folder from the
		// "UI/PetticleSprites/FULL." path used by GetPetticleSpriteFull.
		string spritePath = "UI/PetticleSpriteFull/FULL." + objectSpriteName;
		Sprite sprite = Resources.Load<Sprite>(spritePath);
		
		if (sprite == null)
		{
			Debug.LogError(objectName + " : " + "Can't load objectSprite at path : " + spritePath);
		}
		
		return sprite;
	}

	/// <summary>
	/// Get the petticle background thumbnail.
	/// </summary>
	/// <returns>The petticle background.</returns>
	public Sprite GetPetticleBackground() {
        // Uses the same level background as items, with the int level converted to a string. For
        // example, level 2 gives "InvSlot_BG_Lv2".
        string spritePath = "UI/Generic/InvSlot_BG_Lv" + level.ToString();

        Sprite sprite = Resources.Load<Sprite>(spritePath);

        return sprite;
	}

	/// <summary>
	/// Load the petticle background asynchronously.
	/// </summary>
	/// <returns>The async petticle background.</returns>
	/// <param name="assignBtnBG">The background delegate.</param>
	public IEnumerator LoadAsyncPetBG(Action<Sprite> assignBtnBG) {
        // Run this as a coroutine. The callback runs only after a successful load.
        string spritePath = "UI/Generic/InvSlot_BG_Lv" + level.ToString();

        ResourceRequest resReq = Resources.LoadAsync<Sprite>(spritePath);

        while (!resReq.isDone)
        {
            yield return 0;
        }

        if (resReq.asset == null)
        {
			Debug.LogError(this.name + " : " + "Can't load background at path : " + spritePath);
			yield break;
        }
        
		//If needed, we can encapsulate the load inside a function that we pass as callback to LoadAsync to process the asset (ex:load Prefab to get a material)
		assignBtnBG(resReq.asset as Sprite);
	}

	/// <summary>
	/// Load the petticle background rounded asynchronously.
	/// </summary>
	/// <returns>The async petticle background.</returns>
	/// <param name="assignBtnBG">The background delegate.</param>
	public IEnumerator LoadAsyncPetBGRounded(Action<Sprite> assignBtnBG) {
		// Rounded variant. For example, level 2 gives "UI/Generic/InvSlot_BG_Lv2_Circle".
		string spritePath = "UI/Generic/InvSlot_BG_Lv" + level.ToString() + "_Circle";
		
		ResourceRequest resReq = Resources.LoadAsync<Sprite>(spritePath);
		
		while (!resReq.isDone)
		{
			yield return 0;
		}
		
		if (resReq.asset == null)
		{
			Debug.LogError(this.name + " : " + "Can't load background at path : " + spritePath);
			yield break;
		}
		
		//If needed, we can encapsulate the load inside a function that we pass as callback to LoadAsync to process the asset (ex:load Prefab to get a material)
		assignBtnBG(resReq.asset as Sprite);
	}

	/// <summary>
	/// Loads the petticle sprite async.
	/// </summary>
	/// <returns>The petticle sprite async.</returns>
	/// <param name="assignSprite">Assign sprite delegate.</param>
	public IEnumerator LoadAsyncPetticleSpriteThumbnail(Action<Sprite> assignSprite) {
		string spritePath = "UI/PetticleSprites/THUMB." + objectSpriteName;
		
		ResourceRequest resReq = Resources.LoadAsync<Sprite>(spritePath);
		
		while (!resReq.isDone)
		{
			yield return 0;
		}
		
		if (resReq.asset == null)
		{
			Debug.LogError(objectName + " : " + "Can't load objectSprite at path : " + spritePath);
			yield break;
		}
		
		//If needed, we can encapsulate the load inside a function that we pass as callback to LoadAsync to process the asset (ex:load Prefab to get a material)
		assignSprite(resReq.asset as Sprite);
	}

	/// <summary>
	/// Loads the petticle sprite rounded async.
	/// </summary>
	/// <returns>The petticle sprite rounded async.</returns>
	/// <param name="assignSprite">Assign sprite delegate.</param>
	public IEnumerator LoadAsyncPetticleSpriteThumbnailRounded(Action<Sprite> assignSprite) {
		// The rounded thumbnail uses the "THUMBROUNDED." prefix in the same folder as the plain
		// thumbnail.
		string spritePath = "UI/PetticleSprites/THUMBROUNDED." + objectSpriteName;
		
		ResourceRequest resReq = Resources.LoadAsync<Sprite>(spritePath);
		
		while (!resReq.isDone)
		{
			yield return 0;
		}
		
		if (resReq.asset == null)
		{
			Debug.LogError(objectName + " : " + "Can't load objectSprite at path : " + spritePath);
			yield break;
		}
		
		//If needed, we can encapsulate the load inside a function that we pass as callback to LoadAsync to process the asset (ex:load Prefab to get a material)
		assignSprite(resReq.asset as Sprite);
	}

	/// <summary>
	/// Loads the petticle sprite full async.
	/// </summary>
	/// <returns>The petticle sprite async.</returns>
	/// <param name="assignSprite">Assign sprite delegate.</param>
	public IEnumerator LoadAsyncPetticleSpriteFull(Action<Sprite> assignSprite) {
		string spritePath = "UI/PetticleSprites/FULL." + objectSpriteName;
		
		ResourceRequest resReq = Resources.LoadAsync<Sprite>(spritePath);
		
		while (!resReq.isDone)
		{
			yield return 0;
		}
		
		if (resReq.asset == null)
		{
			Debug.LogError(objectName + " : " + "Can't load objectSprite at path : " + spritePath);
			yield break;
		}
		
		//If needed, we can encapsulate the load inside a function that we pass as callback to LoadAsync to process the asset (ex:load Prefab to get a material)
		assignSprite(resReq.asset as Sprite);
	}

	/// Loads the petticle background frame asynchronously.
	/// <returns>The async petticle frame.</returns>
	/// <param name="assignBtnFrame">Assign background frame delegate.</param>
	public IEnumerator LoadAsyncPetFrame(Action<Sprite> assignBtnFrame) {
        // This uses the same shared slot frame as SOItem.LoadAsyncSlotFrame.
        string spritePath = "UI/Generic/InvSlot_Frame";

        ResourceRequest resReq = Resources.LoadAsync<Sprite>(spritePath);

        while (!resReq.isDone)
        {
            yield return 0;
        }

        if (resReq.asset == null)
        {
			Debug.LogError(this.name + " : " + "Can't load frame at path : " + spritePath);
			yield break;
        }
        
		//If needed, we can encapsulate the load inside a function that we pass as callback to LoadAsync to process the asset (ex:load Prefab to get a material)
		assignBtnFrame(resReq.asset as Sprite);
	}

	/// Check whether current petticle can be enhanced by support petticle.
	/// <returns><c>true</c>, if petticle can be enhanced by support petticle , <c>false</c> otherwise.</returns>
	/// <param name="supportPet">Support petticle.</param>
	public bool CanBeEnhanced(SOPetticleRif supportPet) {
		// A match is a reference comparison on the partner asset. Throws when petticleCombo is
		// null.
		for (int x = 0; x < petticleCombo.Count; x++) {
			if (petticleCombo[x].petticlePartner == supportPet)
				return true;
		}

		return false;
	}

	/// Return the skill of petticle, default is active skill. If support petticle is defined and support petticle is able to enhanced current petticle, return related skill instead for synthesize skill.
	/// <returns>The SO skill.</returns>
	/// <param name="getActiveSkill">If set to <c>true</c> get active skill.</param>
	/// <param name="supportPet">Support petticle.</param>
	public SOSkill GetSOSkill(bool getActiveSkill = true, SOPetticleRif supportPet = null) {
		// With a support petticle, returns the first matching combo skill, and getActiveSkill is
		// ignored. If no combo matches, the active or passive skill is returned.
		if (supportPet != null) {
			for (int x = 0; x < petticleCombo.Count; x++) {
				if (petticleCombo[x].petticlePartner == supportPet)
				return petticleCombo[x].comboSkill;
			}
		}
		return (getActiveSkill)?activeSkill:passiveSkill;
	}

	/// <summary>
	/// Gets the petticle damage multiplier.
	/// </summary>
	/// <returns>The petticle damage multiplier.</returns>
	/// <param name="supportPet">Support petticle.</param>
	public float GetPetticleDamageMultiplier(SOPetticleRif supportPet = null) {
		// Like GetSOSkill, an unmatched support petticle falls back to the base multiplier.
		if (supportPet != null) {
			for (int x = 0; x < petticleCombo.Count; x++) {
				if (petticleCombo[x].petticlePartner == supportPet)
					return petticleCombo[x].petticleDamageMultiplier;
			}
		}

		return petticleDamageMultiplier;
	}
}
