/*
 * Shows a petticle's element icon, its level and its point progress, and lets the player spend a
 * point. Assigning Petticle triggers Refresh. UpgradePetticle adds a point, refreshes, and then
 * raises onPetticlePointUsed, which PetticleTopHandler uses to reload its slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetticleLevelViewer : MonoBehaviour
{
    public delegate void PetticlePointUsedDelegate(PetticleLevelViewer sender);

    public event PetticlePointUsedDelegate onPetticlePointUsed;
   
    private PetticleItem petticle;
    public Sprite DMGAttribute;
    public Sprite SPDAttribute;
    public Sprite ACCAttribute;
    public Sprite DEFAttribute;
    public Slider slider;
    public Text petPointText;
    public Text petLevelText;
    public Button lvlUpButton;
    private int currentPetticlePoint;


    public PetticleItem Petticle
    {
        get
        {
            return petticle;
        }
        set
        {
            petticle = value;
            Refresh();
        }
    }

    private void Refresh()
    {
        currentPetticlePoint = 0;
        SetPetticleAttribute(petticle.SOPetticle.attributeElement);
        SetPetticleLevel(petticle.Level);
        SetPetticlePoint(petticle.CurrentPetticlePoint, petticle.ToNextLevel);
        bool isLevelMaxed = petticle.isLevelMaxed;

        // At max level the progress display is overridden with a full 1/1 slider and the text MAX
        // in place of the point count.
        if (isLevelMaxed)
        {
            slider.value = 1;
            slider.maxValue = 1;
            petPointText.text = "MAX";
        }
    }

    private void SetPetticleAttribute(CreatureAttributeType type)
    {
        // The icon goes on this object's own Image, and an attribute type not listed here leaves
        // the sprite unchanged.
        switch (type)
        {
            case CreatureAttributeType.Accuracy:
                GetComponent<Image>().sprite = ACCAttribute;
                break;
            case CreatureAttributeType.Damage:
                GetComponent<Image>().sprite = DMGAttribute;
                break;
            case CreatureAttributeType.Defense:
                GetComponent<Image>().sprite = DEFAttribute;
                break;
            case CreatureAttributeType.Speed:
                GetComponent<Image>().sprite = SPDAttribute;
                break;
        }
    }

    private void SetPetticleLevel(int level)
    {
        petLevelText.text =  "Level " + level.ToString();
    }

    private void SetPetticlePoint(int point,int maxPetticlePoint)
    {
        slider.value = point;
        slider.maxValue = maxPetticlePoint;
        // Reads as current/needed, for example 3/10.
        petPointText.text = point + "/" + maxPetticlePoint;
    }

    public void UpgradePetticle()
    {
        // Refresh runs before the event, so listeners see the updated values.
        petticle.AddPetticlePointBy1();
        Refresh();
        if(onPetticlePointUsed != null)
        {
            onPetticlePointUsed(this);
        }
    }
}
