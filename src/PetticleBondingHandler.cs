/*
 * One selectable petticle in a grid: it shows the petticle's sprite and raises onPetticleClicked
 * when its Toggle turns on.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PetticleBondingHandler : MonoBehaviour
{
    public delegate void PetticleClickedDelegate(PetticleBondingHandler sender);

    public event PetticleClickedDelegate onPetticleClicked;

    private SOPetticle petticle;
    public Image petticleImage;

    public SOPetticle Petticle {
        get { return petticle; }
        set {
            petticle = value;
            // A null petticle is stored, but the previous sprite stays on screen.
            if (petticle == null) {
                return;
            }
            petticleImage.sprite = petticle.objectSprite;
        }
    }

    void Awake()
    {
        this.GetComponent<Toggle>().onValueChanged.AddListener(OnValueChanged);
    }

    void OnValueChanged(bool value)
    {
        // Only a switch to on is reported, so when the toggle group turns off the previous entry,
        // nothing is raised.
        if (value && onPetticleClicked != null)
            onPetticleClicked(this);
    }
}
