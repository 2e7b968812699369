/*
 * Holds the seven equipped petticle slots as separate serializable fields and converts to and from
 * a flat list. That list interleaves active and support slots and ends with the passive slot. The
 * constructor and toPetticleList use the same order, so a list survives a round trip.
 */
#region

using System;
using System.Collections.Generic;

#endregion

[Serializable]
public class EquippedPetticleContainer
{
    public PetticleItem active1;
    public PetticleItem active2;
    public PetticleItem active3;
    public PetticleItem support1;
    public PetticleItem support2;
    public PetticleItem support3;
    public PetticleItem passive;

    /// <summary>
    /// The list needs at least seven entries or indexing throws. Indexes 0, 2 and 4 fill the active
    /// slots, 1, 3 and 5 the support slots, and 6 the passive slot.
    /// </summary>
    public EquippedPetticleContainer(List<PetticleItem> equippedPetticleList)
    {
        active1 = equippedPetticleList[0];
        active2 = equippedPetticleList[2];
        active3 = equippedPetticleList[4];
        support1 = equippedPetticleList[1];
        support2 = equippedPetticleList[3];
        support3 = equippedPetticleList[5];
        passive = equippedPetticleList[6];
    }

    /// <summary>
    /// Always returns seven entries. Slots whose item reports isNull() come back as real null
    /// references, because RefreshData overwrites those fields first.
    /// </summary>
    public List<PetticleItem> toPetticleList()
    {
        RefreshData();
        return new List<PetticleItem>
        {
            active1,
            support1,
            active2,
            support2,
            active3,
            support3,
            passive
        };
    }

    private void RefreshData()
    {
        if (active1 != null && active1.isNull())
        {
            active1 = null;
        }
        if (active2 != null && active2.isNull())
        {
            active2 = null;
        }
        if (active3 != null && active3.isNull())
        {
            active3 = null;
        }
        if (support1 != null && support1.isNull())
        {
            support1 = null;
        }
        if (support2 != null && support2.isNull())
        {
            support2 = null;
        }
        if (support3 != null && support3.isNull())
        {
            support3 = null;
        }
        if (passive != null && passive.isNull())
        {
            passive = null;
        }
    }
}
