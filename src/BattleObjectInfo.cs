/*
 * Fills an info panel with a petticle's name, level, standing sprite and damage multiplier text;
 * LoadData(PetticleItem) stores the item and then refreshes the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BattleObjectInfo : MonoBehaviour
{
	
	public Image objectImage;
	public Image objectType;
	public Text objectName;
	public Text objectLevel;
	public Text objectDamage;
	public Image objectActiveSkillImage;
	public Text objectActiveSkillText;
	public Text objectActiveSkillDescription;
	public Image objectPassiveSkillImage;
	public Text objectPassiveSkillName;
	public Text objectPassiveSkillDescription;
	public List<Sprite> atributeSprite;

	private PetticleItem petticle;

	// Use this for initialization
	void Awake ()
	{
		petticle = null;
	}
	
	/// <summary>
	/// Leaves the panel unchanged when no petticle has been given. The damage line is the
	/// multiplier followed by "% of Roub DAMAGE", so a multiplier of 120 reads "120% of Roub
	/// DAMAGE".
	/// </summary>
	void LoadData ()
	{
		if (petticle == null) {
			return;
		}
		
		objectName.text = petticle.GetPetticleName ();
		objectLevel.text = "Level " + petticle.Level;
		objectImage.sprite = petticle.SOPetticleRif.GetPetticleStandingObjectSprite ();
		
		objectDamage.text = petticle.GetDamageMultiplier ().ToString () + "% of Roub DAMAGE";
	}

	public void LoadData (PetticleItem petticleItem)
	{
		petticle = petticleItem;
		LoadData ();
	}
}
