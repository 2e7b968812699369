/*
 * One tab of the bonding menu: it filters a given petticle list down to its own petticleType and
 * hands that subset to its child viewer. It also passes tab-button clicks and the viewer's
 * petticle clicks upward, with itself as sender.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PetticleBondingPaneHandler : MonoBehaviour
{
    public delegate void TabClickedDelegate(PetticleBondingPaneHandler sender);
    public delegate void PetticleClickedDelegate(PetticleBondingPaneHandler sender, PetticleBondingViewer viewer, PetticleBondingHandler handler);

    public event TabClickedDelegate onTabClicked;
    public event PetticleClickedDelegate onPetticleClicked;

    PetticleBondingViewer viewer;
    public PetticleBondingType petticleType;
    public Button tabButton;
    public string tabName;

    List<SOPetticle> petticleContainer;

    /// <summary>
    /// The child viewer must exist when Awake runs, because its click event is subscribed here and
    /// both Reset and LoadPetticles call into it.
    /// </summary>
    void Awake()
    {
        petticleContainer = new List<SOPetticle>();

        tabButton.onClick.AddListener(TabButtonOnClick);

        tabButton.gameObject.GetComponentInChildren<Text>().text = tabName;

        viewer = this.GetComponentInChildren<PetticleBondingViewer>();
        viewer.onPetticleClicked += OnPetticleClicked;
    }

    public void Reset()
    {
        petticleContainer.Clear();
        viewer.Reset();
    }

    /// <summary>
    /// Example: from five petticles of which two match petticleType, the container ends up holding
    /// those two in their original order, and the viewer spawns two entries.
    /// </summary>
    public void LoadPetticles(List<SOPetticle> petticles)
    {
        Reset();

        foreach (var petticle in petticles)
        {
            if (petticle.petticleType == this.petticleType)
            {
                petticleContainer.Add(petticle);
            }
        }
        
        viewer.LoadPetticles(petticleContainer);
    }

    void TabButtonOnClick()
    {
        if (onTabClicked != null)
            onTabClicked(this);
    }

    void OnPetticleClicked(PetticleBondingViewer sender, PetticleBondingHandler handler)
    {
        if (onPetticleClicked != null)
            onPetticleClicked(this, sender, handler);
    }
}
