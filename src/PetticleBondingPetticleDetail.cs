/*
 * Shows a petticle's localized name, standing sprite and attribute icon. The petticle's objectID
 * serves as the localization key for the name.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetticleBondingPetticleDetail : MonoBehaviour
{
    public Text petticleName;
    public Image petticleImage;
    public Image petticleShadow;
    public CreatureAttributeViewer attributeViewer;
    public PetticleSkillViewer activeSkill;
    public PetticleSkillViewer passiveSkill;

    public void SetPetticle(SOPetticle pet)
    {
        petticleName.text = SmartLocalization.LanguageManager.Instance.GetTextValue(pet.objectID);
        petticleImage.sprite = pet.objectStandingSprite;
        attributeViewer.SetType(pet.attributeElement);
    }
}
