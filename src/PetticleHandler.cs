/*
 * Inventory slot toggle for one petticle. Setting Petticle refreshes its thumbnail and level text,
 * and turning the toggle on raises OnPetticleValueChanged with this handler, so a listener can
 * read Petticle and PetticleIndex.
 */
using UnityEngine;
using UnityEngine.UI;


public class PetticleHandler : MonoBehaviour {
	
	
	public delegate void PetticleValueChangedDelegate(PetticleHandler sender);
	public event PetticleValueChangedDelegate OnPetticleValueChanged;
	
	
	public Image petticleImage;
	public Text petticleText;
	public Toggle toggle;

	private PetticleItem pet = null;
	private int petIndex = 0; // Index of petticle in inventory

	private void Awake()
	{
		// Replaces any inspector reference with the Toggle on this object.
		toggle = GetComponent<Toggle>();
		toggle.onValueChanged.AddListener(delegate(bool value){ OnSelected(value); });
	}

	public void Unchecked()
	{
		toggle.isOn = false;
	}

	public int PetticleIndex
	{
		get { return petIndex; }
		set { petIndex = value; }
	}
	public PetticleItem Petticle
	{
		get{ return pet; }
		set{ 
			pet = value; 
			// A null petticle makes the image fully transparent; the level text keeps its previous
			// value.
			if(pet == null)
			{
				petticleImage.color = new Color(0, 0, 0, 0);
			}
			else
			{
				petticleImage.sprite = pet.SOPetticleRif.GetPetticleSpriteThumbnail();
				petticleImage.color = Color.white;
				petticleText.text = "Lvl " + pet.Level;
            }
		}
	}

	public void OnSelected(bool value)
	{
		if (value)
		{
			if(this.OnPetticleValueChanged != null) this.OnPetticleValueChanged(this);
		}
	}


	
}
