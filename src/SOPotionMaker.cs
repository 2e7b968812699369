/*
 * Asset that holds a list of mini-game assets.
 */
using UnityEngine;
using System.Collections.Generic;

public class SOPotionMaker : ScriptableObject {
    
    public List<SOMiniGame> miniGameList;
}
