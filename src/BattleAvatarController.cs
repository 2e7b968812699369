/*
 * Builds and arranges the enemy avatar list in a UI panel. addEnemy clones the charAvatarMaster
 * prefab for each BattleObject, stacks the clone vertically and hands the creature stats to its
 * BattleAvatarObject. SetAllObjectsNavigation links the stored clones for keyboard or gamepad
 * selection. Both methods work on the enemyObjects list, whose insertion order sets both the
 * on-screen stacking and the up/down navigation chain.
 */
using UnityEngine;
using System.Collections.Generic;

using Alriria.Core;
using UnityEngine.UI;

public class BattleAvatarController : MonoBehaviour {
    public GameObject charAvatarMaster;

    private GameObject tes;

    /// <summary>
    /// Clones in the order they were added; an entry's index decides its row and its navigation
    /// neighbours.
    /// </summary>
    private List<GameObject> enemyObjects = new List<GameObject>();

    /// <summary>
    /// Navigation is a struct, so each copy is edited and then written back to the Selectable. In
    /// Explicit mode up points to the previous index and down to the next, and the two ends stay
    /// unlinked. Any other mode turns navigation off.
    /// </summary>
    public void SetAllObjectsNavigation(Navigation.Mode mode)
    {
        for (int i = 0; i < enemyObjects.Count; i++)
        {
            GameObject timeObject = enemyObjects[i];

            Navigation navigation = timeObject.GetComponent<Selectable>().navigation;
            if (mode == Navigation.Mode.Explicit)
            {
                
                navigation.mode = Navigation.Mode.Explicit;
                if (i > 0)
                {
                    GameObject nextCharAvatarObject = enemyObjects[i - 1];
                    navigation.selectOnUp = nextCharAvatarObject.GetComponent<Selectable>();
                }

                if (i < enemyObjects.Count - 1)
                {
                    GameObject prevCharAvatarObject = enemyObjects[i + 1];
                    navigation.selectOnDown = prevCharAvatarObject.GetComponent<Selectable>();
                }
            }
            else
            {
                navigation.mode = Navigation.Mode.None;
            }

            timeObject.GetComponent<Selectable>().navigation = navigation;
        }
    }

    public void addEnemy(BattleObject battleObject)
    {
        GameObject charAvatarObject = Instantiate(charAvatarMaster, Vector3.zero, (Quaternion.identity)) as GameObject ;
        if (charAvatarObject == null)
        {
            return;
        }

        charAvatarObject.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(), false);
        
        RectTransform newRect = charAvatarObject.GetComponent<RectTransform>();
        // Rows are 140 units apart: with no enemies yet the first goes to (-10,-10), and the third
        // goes to (-10,-290).
        Vector3 newPosition = new Vector3(-10.0f, -10.0f - enemyObjects.Count * 140.0f, 0.0f);
        
        // With exactly one enemy already shown, the newcomer takes that slot and the first one
        // moves down to (-10,-150).
        if (enemyObjects.Count == 1)
        {
            newRect.anchoredPosition = enemyObjects[0].GetComponent<RectTransform>().anchoredPosition;
            enemyObjects[0].GetComponent<RectTransform>().anchoredPosition = newPosition;

        }
        else
        {
            newRect.anchoredPosition = newPosition;
        }

        newRect.localScale = Vector3.one;

        BattleAvatarObject newCharAvatarObject = charAvatarObject.GetComponent<BattleAvatarObject>();

        newCharAvatarObject.setStatistic(battleObject.creatureStats);

        enemyObjects.Add(charAvatarObject);
    }
}
