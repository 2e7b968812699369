/*
 * Battle setup that extends the base details with a tutorial flag and preset petticles and items
 * to equip.
 */
using System;
using System.Collections.Generic;
using Alriria.Core;
using UnityEngine;

[System.Serializable]
public class SOBattleCustomDetail : SOBattleDetail {
    public bool isTutorialBattle = false;
    public List<SOPetticleRif> equippedPetticle;
    public List<ItemWithAmount> equippedItems;
}
