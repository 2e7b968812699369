/*
 * Fills a result panel with a label made of the bonding type name plus " Petticle", and with a
 * given sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetticleBondingPanel : MonoBehaviour {

	public GameObject petticleBondingText;
	public GameObject petticleBondingImage;

	public void SetPetticleType(PetticleBondingType type)
	{
		petticleBondingText.GetComponent<Text> ().text = type.ToString() + " Petticle";
	}

	public void SetPetticleSprite(Sprite sprite)
	{
		petticleBondingImage.GetComponent<Image> ().sprite = sprite;
	}
}
