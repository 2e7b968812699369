/*
 * Adds a turn-timer marker for a BattleObject. It clones the charTimeMaster prefab under this
 * panel, centres it and turns off its UI navigation. It then gives the clone's BattleTimeObject
 * the creature's icon, the battle object and its stats.
 */
using UnityEngine;
using Alriria.Core;
using UnityEngine.UI;

public class BattleTimeController : MonoBehaviour {
    public GameObject charTimeMaster;
    public BattleObject battleObjectDelegate;

	public void addTimeObject(BattleObject battleObject)
    {
        GameObject charTimeObject = Instantiate(charTimeMaster, Vector3.zero, (Quaternion.identity)) as GameObject;

        RectTransform charTimeRect = charTimeObject.GetComponent<RectTransform>();

        // SetParent keeps the world position here, so the local position and scale are reset right
        // after it.
        charTimeRect.SetParent(GetComponent<RectTransform>());
        charTimeRect.localPosition = Vector3.zero;
        charTimeRect.localScale = Vector3.one;

        Navigation navigation = charTimeObject.GetComponent<Selectable>().navigation;
        navigation.mode = Navigation.Mode.None;

        charTimeObject.GetComponent<Selectable>().navigation = navigation;

        BattleTimeObject newObject = charTimeObject.GetComponent<BattleTimeObject>();
        newObject.setAvatarIcon(battleObject.creatureStats.SOCreature.creatureSprite);
        newObject.battleObjectDelegate = battleObject;
        newObject.statistic = battleObject.creatureStats;
    }
}
