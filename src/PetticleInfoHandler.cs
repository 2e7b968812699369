/*
 * Detail panel for one petticle. Setting Petticle fills the image, the localized name and
 * description, the element type, and an instance of the petticle's atomic-structure prefab. OPEN
 * and CLOSE drive the animator's isOpen flag and play sounds. At most one atomic-structure
 * instance is tracked in atomicObject, and it is destroyed on each new assignment and on every
 * CLOSE.
 */
using UnityEngine;
using Alriria.Core;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PetticleInfoHandler : MenuHandlerSingletonMonoBehaviour<PetticleInfoHandler>
{
    public Image petticleImage;
    public Image petticleAtomic;
    public Image petticleAtomicGameObject;
    public Text petticleNameText;
    public Text petticleAttributeText;
    public Text petticleDescriptionText;
    public CreatureAttributeViewer petticleAttribute;
    public PetticleSkillViewer activeSkill;
    public PetticleSkillViewer passiveSkill;
    private PetticleItem petticle;

    private GameObject atomicObject;

    public PetticleItem Petticle
    {
        get
        {
            return petticle;
        }
        set
        {
            petticle = value;
            // The value is read without a null check; ShowInfo in PetticleBoxHandler returns early
            // on null before assigning.
            petticleImage.sprite = petticle.SOPetticle.objectStandingSprite;

            // The previous instance is destroyed before a new one is created, so repeated
            // selections do not pile up under petticleAtomicGameObject.
            RemoveAtomicObject();
            atomicObject = AddAtomicObject(petticle);
            petticleNameText.text = SmartLocalization.LanguageManager.Instance.GetTextValue(petticle.SOPetticle.objectID);
            petticleDescriptionText.text = SmartLocalization.LanguageManager.Instance.GetTextValue(petticle.SOPetticle.itemDescriptionKey);
            petticleAttributeText.text = "Type : " + petticle.SOPetticle.attributeElement.ToString();
            petticleAttribute.SetType(petticle.SOPetticle.attributeElement);
        }
    }

    private GameObject AddAtomicObject(PetticleItem petticle)
    {
        GameObject item = GameObject.Instantiate(petticle.SOPetticle.objectAtomicStructure);
        // Passing false keeps the prefab's local layout instead of its world position when it is
        // reparented.
        item.GetComponent<RectTransform>().SetParent(petticleAtomicGameObject.GetComponent<RectTransform>(), false);
        return item;
    }

    private void RemoveAtomicObject()
    {
        if (atomicObject != null)
            Destroy(atomicObject);
    }

    public void OPEN()
    {
        // Acts only on a change of state, so opening a panel that is already open plays no sound
        // again.
        if (!animator.GetBool("isOpen"))
        {
            animator.SetBool("isOpen", true);
            if (openSound == null)
            {
                return;
            }
            audioSource.clip = openSound;
            audioSource.Play();

        }
    }

    public void CLOSE()
    {
        if (animator.GetBool("isOpen"))
        {
            animator.SetBool("isOpen", false);
            if (openSound == null)
            {
                return;
            }
            audioSource.clip = closeSound;
            audioSource.Play();
            if(InputManager.shared().isOnConsole)
            {
                EventSystem.current.SetSelectedGameObject(EventSystem.current.lastSelectedGameObject);
            }
            
        }
        // Runs even when the panel was already closed, so the atomic instance is removed in every
        // case.
        RemoveAtomicObject();
    }
}
