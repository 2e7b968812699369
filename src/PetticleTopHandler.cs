/*
 * One slot in the equipped-petticle bar. It shows the petticle's standing sprite and level viewer,
 * picks a shadow by slot position, and reports button clicks through OnPetticleValueChanged.
 * PetticleTopViewer sets PetticleIndex and calls LoadPetticle right after instantiating the slot.
 * Start runs later and wires the button and the level viewer's point event.
 */
using UnityEngine;
using Alriria.Core;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PetticleTopHandler : MonoBehaviour {

    public delegate void PetticleValueChangedDelegate(PetticleTopHandler sender);
    public event PetticleValueChangedDelegate OnPetticleValueChanged;

    private PetticleItem petticle;
    public Image petticleImage;
    public Image petticleShadow;
    public Sprite activeShadow;
    public Sprite passiveShadow;
    public PetticleSkillViewer activeSkill;
    public PetticleSkillViewer passiveSkill;
    public PetticleLevelViewer level;
    public int petticleIndex;
    private Button button;
    
    // Use this for initialization
    void Start () {
        button = gameObject.GetComponent<Button>();
        button.onClick.AddListener(OnSelected);
        // After a point is spent, the slot reloads the same petticle so its image and level viewer
        // show the new values.
        level.onPetticlePointUsed += OnPetticlePointUsed;

    }

    void OnPetticlePointUsed(PetticleLevelViewer sender)
    {
        LoadPetticle(sender.Petticle);
    }
    void OnSelected()
    {
        if (OnPetticleValueChanged != null)
            OnPetticleValueChanged(this);
    }

    public PetticleItem Petticle { 
        get { return petticle; }
        set {
            petticle = value;
            if (petticle == null)
                return;
        } 
    }

    public int PetticleIndex
    {
        get { return petticleIndex; }
        set
        {
            petticleIndex = value;
            // Slots 0 to 2 use the active shadow and every later slot uses the passive one, so
            // with four petticles equipped the fourth slot gets passiveShadow.
            if(petticleIndex < 3)
            {
                petticleShadow.sprite = activeShadow;
            }
            else
            {
                petticleShadow.sprite = passiveShadow;
            }
        }
    }

    public void LoadPetticle(PetticleItem pet)
    {
        petticle = pet;
        // An empty slot hides the image, both skill viewers and the level viewer instead of
        // clearing them.
        if (petticle == null)
        {
            petticleImage.gameObject.SetActive(false);
            activeSkill.gameObject.SetActive(false);
            passiveSkill.gameObject.SetActive(false);
            level.gameObject.SetActive(false);
            return;
        }

        petticleImage.gameObject.SetActive(true);
        activeSkill.gameObject.SetActive(true);
        passiveSkill.gameObject.SetActive(true);
        level.gameObject.SetActive(true);
        petticleImage.sprite = petticle.SOPetticle.objectStandingSprite;
        // Assigning the level viewer's Petticle makes it refresh at once.
        level.Petticle = pet;
    }


}
