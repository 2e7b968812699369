/*
 * List entry for an owned petticle that shows its standing sprite, localized name and attribute
 * type. It offers an upgrade button whose cost and availability depend on the points passed to
 * Refresh. Selecting the entry shows an Equip or Unequip item button based on PetticleManager, and
 * CheckItemStatus marks which equipped slot it fills. SetPetticle must run before the other
 * methods, which all read the petticle it stores.
 */
using UnityEngine;
using Alriria.Core;
using UnityEngine.UI;

public class PetticleContentViewer : ContentViewer {
	/// <summary>
	/// petticlePointCost carries the points needed for the next level, taken from ToNextLevel when
	/// the upgrade button is clicked.
	/// </summary>
	public delegate void PetticleContentViewerDelegate (GameObject sender, int petticlePointCost);

	public event PetticleContentViewerDelegate OnUpgradeButtonClicked;

	public GameObject petticleAttributeType;
	public GameObject petticleLevel;
	public GameObject petticleDamage;
	public GameObject petticlePointCost;
	public GameObject PetPointIcon;
	public GameObject PetPointUpgradeButton;
	public GameObject ItemStatusObject;

	private PetticleItem petticle;

	public PetticleItem Petticle{
		get{ return petticle; }
	}

	public virtual void SetPetticle(PetticleItem pet){
		petticle = pet;
		image.sprite = petticle.SOPetticle.objectStandingSprite;
		title.text = SmartLocalization.LanguageManager.Instance.GetTextValue(petticle.SOPetticle.objectID);
		petticleAttributeType.GetComponent<CreatureAttributeViewer>().SetType(petticle.SOPetticle.attributeElement);
		// Upgrade trigger on click
		PetPointUpgradeButton.GetComponent<Button>().onClick.AddListener(delegate{ UpgradePetticleOnClick(); });
	}

	void UpgradePetticleOnClick (){
		if(OnUpgradeButtonClicked != null){
			OnUpgradeButtonClicked(this.gameObject, petticle.ToNextLevel);
		}
	}

	protected override void OnButtonClick (bool value)
	{
		base.OnButtonClick (value);
		CheckItemButton(value);
	}

	// Load petticle detail to viewer.
	protected void LoadPetticleDetail(int currPetticlePoint){
		petticleLevel.GetComponent<Text>().text = petticle.Level.ToString();
		// Damage displays calculate by damage multiplier.
		petticleDamage.GetComponent<Text>().text = petticle.GetDamageMultiplier().ToString();

		// Point require to upgrade
		if(petticle.isLevelMaxed){
			// At max level the cost text is replaced and the upgrade is blocked regardless of
			// points.
			petticlePointCost.GetComponent<Text>().text = "MAXED";
			PetPointUpgradeButton.GetComponent<Button>().interactable = false;
			PetPointIcon.SetActive(false);
		}else{
			petticlePointCost.GetComponent<Text>().text = petticle.ToNextLevel.ToString ();
			// Enabled only when the points cover the cost: with ToNextLevel 50, 30 points disable
			// it and 50 enable it.
			PetPointUpgradeButton.GetComponent<Button>().interactable = currPetticlePoint >= petticle.ToNextLevel;
		}
	}

	/// <summary>
	/// Check item button type for Display Button, based on the type event.
	/// </summary>
	public void CheckItemButton(bool isSelected){
		if(isSelected){
			ItemButton.SetActive(true);
			// check item that equipped?
			if(Singleton<PetticleManager>.shared().IsPetticleEquipped(petticle)){
				itemButton.GetComponent<ContentButton>().SetButton(ItemButtonType.Unequip);
			}else{
				itemButton.GetComponent<ContentButton>().SetButton(ItemButtonType.Equip);
			}
		}else{
			ItemButton.SetActive(false);
		}
	}
	
	public virtual void Refresh(int currPetticlePoint){
		LoadPetticleDetail(currPetticlePoint);
	}

	public void CheckItemStatus(){
		if(Singleton<PetticleManager>.shared().IsPetticleEquipped(petticle)){
			ItemStatusObject.SetActive(true);
			int i = Singleton<PetticleManager>.shared().GetEquippedPetticleIndex(petticle);
			ItemStatusType statusType = ItemStatusType.None;
			// Slot index maps to status: 0 to 2 are the three active slots and 3 and 4 the two
			// passive ones; any other index leaves None.
			switch(i){
				case 0: statusType = ItemStatusType.Equipped_Active1;
					break;
				case 1: statusType = ItemStatusType.Equipped_Active2;
					break;
				case 2: statusType = ItemStatusType.Equipped_Active3;
					break;
				case 3: statusType = ItemStatusType.Equipped_Passive1;
					break;
				case 4: statusType = ItemStatusType.Equipped_Passive2;
					break;
			}
			ItemStatusObject.GetComponent<ItemStatusViewer>().SetType(statusType);
		}else{
			ItemStatusObject.SetActive(false);
		}
	}

	public void Focus (bool isSelected){
		// Changing isOn raises the toggle's onValueChanged, so OnClick and CheckItemButton run as
		// for a tap; setting the same value fires nothing.
		this.GetComponent<Toggle>().isOn = isSelected;
	}
}
