/*
 * Slot that holds one PetticleItem and shows its sprite, with an optional highlight object that
 * starts hidden. Tap and hold input comes from the base TapAndHoldComponent.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetticleSlotHandler : TapAndHoldComponent {

	public PetticleItem Petticle
	{
		get{ return petticle; }
	}

	public GameObject petticleImage;
	public GameObject highlightObject;

	private bool _isHighlight;
	public bool IsHighlight
	{
		get{ return _isHighlight; }
		set{ 
			_isHighlight = value; 

			if (highlightObject != null) {
				highlightObject.SetActive (_isHighlight);
			}
		}
	}

	private PetticleItem petticle;


	void Awake()
	{
		IsHighlight = false;
	}

	/// <summary>
	/// A null petticle clears the sprite and makes the image transparent.
	/// </summary>
	public void SetPetticle(PetticleItem pet)
	{
		petticle = pet;

		if (petticle != null) {
			petticleImage.GetComponent<Image> ().color = Color.white;
			petticleImage.GetComponent<Image> ().sprite = petticle.SOPetticle.objectSprite;
		} else {
			petticleImage.GetComponent<Image> ().color = Color.clear;
			petticleImage.GetComponent<Image> ().sprite = null;
		}
	}
}
