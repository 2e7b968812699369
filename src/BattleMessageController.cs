/*
 * Spawns a message from battleMessagePrefab under this object's RectTransform, keeping the
 * prefab's local layout values, and hands the text to its BattleMessageObject.
 */
using UnityEngine;

public class BattleMessageController : MonoBehaviour
{
    public GameObject battleMessagePrefab;

    public void AddMessage(string text)
    {
        GameObject newBattleMessage = GameObject.Instantiate(battleMessagePrefab);
        RectTransform rt = newBattleMessage.GetComponent<RectTransform>();
        rt.SetParent(GetComponent<RectTransform>(), false);
        newBattleMessage.GetComponent<BattleMessageObject>().SetText(text);
    }
}
