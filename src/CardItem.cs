/*
 * Card item data: a petticle with its related references, a bonding type and its image, and
 * attached orbs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CardItem : SOItem
{
    public SOPetticle petticle;
    public List<SOPetticleRif> petticleRif;
    public PetticleBondingType chemicalBondingType;
    public Sprite chemicalBondingImage;
    public List<OrbItem> orbList;
}
