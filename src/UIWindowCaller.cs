/*
 * Opens windows through the UIGeneralManager singleton, each method showing one window and taking
 * no arguments.
 */
using UnityEngine;
using Alriria.Core;

public class UIWindowCaller : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    public void PopWindowPetticleSelection()
    {
        SingletonMonoBehaviour<UIGeneralManager>.shared().ShowPetticleSelectionWindow(true);
    }

    public void PopWindowInventory()
    {
        SingletonMonoBehaviour<UIGeneralManager>.shared().ShowInventoryWindow(true);
    }

    public void PopWindowAchievementProfile()
    {
        SingletonMonoBehaviour<UIGeneralManager>.shared().ShowAchievementProfileWindow(true);
    }

    public void PopWindowQuest()
    {
        SingletonMonoBehaviour<UIGeneralManager>.shared().ShowQuestWindow(true);
    }

    public void PopWindowChempendium()
    {
        // Opens the achievement profile window in its chempendium view.
        SingletonMonoBehaviour<UIGeneralManager>.shared().ShowChempendiumWindow(true);
    }
}
