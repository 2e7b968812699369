/*
 * Holds crafting chances for each level and rolls a level from them.
 */
using System.Collections.Generic;

[System.Serializable]
public class SOCraftingChance : BaseObject
{
    public List<float> petticleCraftingChance;

    /// <summary>
    /// Walks cumulative ranges. With chances 0.5, 0.3 and 0.2, a roll of 0.6 falls in [0.5, 0.8)
    /// and returns 2. A roll beyond the total returns level 1.
    /// </summary>
    public int RollALevel()
    {
        float rand = UnityEngine.Random.value;
        float iterationStart = 0;
        float iterationEnd= 0;
        for (int i = 0; i < petticleCraftingChance.Count; i++)
        {
            iterationEnd += petticleCraftingChance[i];

            if (iterationStart <= rand
                && rand < iterationEnd)
            {
                return (i + 1);
            }

            iterationStart = iterationEnd;
        }

        return 1;
    }
}
