/*
 * Fills an info popup for either a petticle or an inventory item. Each setter first tears down
 * what the last one showed. It then shows a title and detail from localization keys and turns on
 * only the sections the item type needs: attribute rows for equipment, or the skill, bonding and
 * attribute icon sections for a petticle or its card. Every GameObject it spawns is tracked in
 * spawnedEntries so the next call can destroy it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemInfoPanel : InfoPanel {
	// Components
	public GameObject attributePrefab;
	public GameObject attributePanel;
	public GameObject petticleAttributeIcon;
	public GameObject petticleSkillPrefab;
	public GameObject petticleSkillPanel;
	public GameObject petticleBondingPanel;
	/// <summary>
	/// Owns every row and skill entry spawned by the setters; emptied in DeactivedAllPanel.
	/// </summary>
	private List<GameObject> spawnedEntries = new List<GameObject>();

	/// <summary>
	/// Destroys spawned entries and hides all four optional sections, leaving the panel showing
	/// only title and detail.
	/// </summary>
	private void DeactivedAllPanel(){
		foreach(GameObject entry in spawnedEntries){
			GameObject.Destroy(entry);
		}
		spawnedEntries.Clear();
		attributePanel.SetActive(false);
		petticleSkillPanel.SetActive(false);
		petticleBondingPanel.SetActive(false);
		petticleAttributeIcon.SetActive(false);
	}
	
	/// <summary>
	/// Calls DeactivedAllPanel first, so no section left from an earlier item stays
	/// visible.
	/// </summary>
	public void SetPetticle(SOPetticle petticle){
		DeactivedAllPanel();
		title.GetComponent<UnityEngine.UI.Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue(petticle.objectID);
		detail.GetComponent<UnityEngine.UI.Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue(petticle.itemDescriptionKey);
		petticleSkillPanel.SetActive(true);
		petticleBondingPanel.SetActive(true);
		petticleAttributeIcon.SetActive(true);
		petticleAttributeIcon.GetComponent<CreatureAttributeViewer>().SetType(petticle.attributeElement);
		// Load Petticle Equipable Skill.
		GameObject skill = GameObject.Instantiate(petticleSkillPrefab);
		skill.GetComponent<RectTransform>().SetParent(petticleSkillPanel.GetComponent<RectTransform>(),false);
		spawnedEntries.Add(skill);
		GameObject skill2 = GameObject.Instantiate(petticleSkillPrefab);
		skill2.GetComponent<RectTransform>().SetParent(petticleSkillPanel.GetComponent<RectTransform>(),false);
		spawnedEntries.Add(skill2);
		
		// Bonding type and image come from the petticle's card; the as-cast gives null when that
		// card is not a CardItem, and the member access then throws.
		petticleBondingPanel.GetComponent<PetticleBondingPanel>().SetPetticleType((petticle.GetPetticleCard() as CardItem).chemicalBondingType);
		petticleBondingPanel.GetComponent<PetticleBondingPanel>().SetPetticleSprite((petticle.GetPetticleCard() as CardItem).chemicalBondingImage);
	}

	/// <summary>
	/// Other item types, neither equipment nor card, end with only title and detail visible.
	/// </summary>
	public void SetItem(SOItem item){
		DeactivedAllPanel();
		title.GetComponent<UnityEngine.UI.Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue(item.objectID);
		detail.GetComponent<UnityEngine.UI.Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue(item.itemDescriptionKey);

		// Check if it's equipment
		if(item is EquipmentItem){	// Display equipment's details.
			attributePanel.SetActive(true);
			EquipmentItem equipment = (EquipmentItem)item;
			// Rows from earlier items were removed by DeactivedAllPanel, so only this item's
			// rows are shown.
			foreach(AttributeModifier attributes in equipment.attribute){
				GameObject attributeObj = GameObject.Instantiate(attributePrefab);
				spawnedEntries.Add(attributeObj);
				attributeObj.GetComponent<RectTransform>().SetParent(attributePanel.GetComponent<RectTransform>(),false);
				attributeObj.GetComponent<AttributePanelViewer>().SetAttribute(attributes.attribute);		// set type of attributeElement viewer.
				// Each row reads as a change from 0 to the modifier's value, with the current
				// value hidden; a modifier of 15 gives NextValue "15" and CompareValue(0, 15).
				attributeObj.GetComponent<AttributePanelViewer>().CurrentValue = "0";
				attributeObj.GetComponent<AttributePanelViewer>().currentTextValue.SetActive(false);
				attributeObj.GetComponent<AttributePanelViewer>().NextValue = attributes.value.ToString();
				
				// Compare Value need to be put after set the values.
				attributeObj.GetComponent<AttributePanelViewer>().CompareValue(0, attributes.value);
			}
		}else if (item is CardItem){ // check if it's petticle card
			CardItem petticleItem = (CardItem)item;
			petticleSkillPanel.SetActive(true);
			petticleBondingPanel.SetActive(true);
			petticleAttributeIcon.SetActive(true);
			// Same sections as SetPetticle, but the attribute comes from the card's petticle and
			// the bonding data from the card itself.
			petticleAttributeIcon.GetComponent<CreatureAttributeViewer>().SetType(petticleItem.petticle.attributeElement);
			// Load Petticle Equipable Skill.
			GameObject skill = GameObject.Instantiate(petticleSkillPrefab);
			skill.GetComponent<RectTransform>().SetParent(petticleSkillPanel.GetComponent<RectTransform>(),false);
			spawnedEntries.Add(skill);
			GameObject skill2 = GameObject.Instantiate(petticleSkillPrefab);
			skill2.GetComponent<RectTransform>().SetParent(petticleSkillPanel.GetComponent<RectTransform>(),false);
			spawnedEntries.Add(skill2);

			petticleBondingPanel.GetComponent<PetticleBondingPanel>().SetPetticleType(petticleItem.chemicalBondingType);
			petticleBondingPanel.GetComponent<PetticleBondingPanel>().SetPetticleSprite(petticleItem.chemicalBondingImage);
		}
	}
}
