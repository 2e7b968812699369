/*
 * Fills the detail pane for one petticle (requirements, details and price) and reports whether
 * both its item requirements and its price are currently met. Refresh reruns this for the last
 * petticle set.
 */
using UnityEngine;

public class PetticleBondingDetailHandler : MonoBehaviour
{
    public PetticleBondingRequirementViewer requirementViewer;
    public PetticleBondingPetticleDetail petticleDetail;
    public CurrencyViewer bondingPrice;

    public SOPetticle currentPetticle;

    public bool SetPetticle(SOPetticle pet)
    {
        currentPetticle = pet;
        requirementViewer.LoadPetticleRequirement(pet);
        petticleDetail.SetPetticle(pet);
        bondingPrice.coins = pet.bondingRequirement.prices;
        // Read after LoadPetticleRequirement, so it checks the entries just spawned for this
        // petticle.
        var itemMeet = requirementViewer.IsItemRequirementMeet;
        var priceMeet = Alriria.Core.Singleton<CurrencyController>.shared().IsAffordable(bondingPrice.coins);
        var detail = itemMeet && priceMeet;
        return detail;
    }

    public void Refresh()
    {
        SetPetticle(currentPetticle);
    }
}
