/*
 * Groups references to the battle HUD parts; AddMessage only forwards text to the battle message
 * controller.
 */
using UnityEngine;
using Alriria.Core;

public class BattleHUDManager : MonoBehaviour
{
    public BattleMessageController battleMessageController;
    public BattleItemManager battleItemManager;

    public BattleManager battleManagerDelegate;

    public GameObject gameoverWindow;


    public void AddMessage(string text)
    {
        battleMessageController.AddMessage(text);
    }
}
