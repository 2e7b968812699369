/*
 * Acts as the central switch for the game's menu windows and heads-up display. Each Show method
 * halts the player, toggles its window object and records that window in activeWindowType.
 * TriggerWindow uses that record and HasActiveWindow to open a requested window, close it when it
 * is already open, or ignore the request while a different window is up. A window counts as open
 * if it is active in the scene or the AnyLoadedWindowExist flag is set. The manager also shows a
 * popup for each unlocked achievement, subscribing in Awake and unsubscribing in OnDestroy.
 */
using UnityEngine;
using Alriria.Core;

public class UIGeneralManager : SingletonMonoBehaviour<UIGeneralManager>
{
    /// <summary>
    /// Set from outside through AnyLoadedWindowExist; while it is true, every check treats a window
    /// as open.
    /// </summary>
    private bool anyLoadedWindowExist = false;
    public GameObject winPetSel, winPetcubator, winInventory, winShop, winTracing, winPotMaking, winQuest, winAchievementProfile, winMiniGame;
    private GameObject panel;

    /// <summary>
    /// Cleared in Start; CloseActiveWindow calls into it, so it must be assigned before that runs.
    /// </summary>
    public BaseUIMenuManager activeWindow = null;
    public UIMenuWindowType activeWindowType = UIMenuWindowType.None;

    public bool HasActiveWindow
    {
        get
        {
            // Reading this property has a side effect: it resets activeWindowType to None when
            // nothing is open, which TriggerWindow relies on.
            bool result = IsThereAnyActiveWindow();
            if (!result)
                activeWindowType = UIMenuWindowType.None;
            return result;
        }
    }

    public bool AnyLoadedWindowExist
    {
        get
        {
            return anyLoadedWindowExist;
        }
        set
        {
            anyLoadedWindowExist = value;
        }
    }

    private GameObject winMinimap
    {
        get
        {
            // The minimap counts as a window only while its full mask object is active.
            return SingletonMonoBehaviour<MinimapManager>.shared().FullMask.gameObject;
        }
    }

    private bool IsThereAnyActiveWindow()
    {
        // Null window references are skipped, so unassigned windows count as closed.
        return
            AnyLoadedWindowExist ||
            (
            (winPetSel != null && winPetSel.activeSelf) ||
            (winPetcubator != null && winPetcubator.activeSelf) ||
            (winInventory != null && winInventory.activeSelf) ||
            (winShop != null && winShop.activeSelf) ||
            (winTracing != null && winTracing.activeSelf) ||
            (winPotMaking != null && winPotMaking.activeSelf) ||
            (winQuest != null && winQuest.activeSelf) ||
            (winAchievementProfile != null && winAchievementProfile.activeSelf) ||
            (winMiniGame != null && winMiniGame.activeSelf) ||
            (winMinimap != null && winMinimap.activeSelf)
            );
    }

    void Awake()
    {
        //Listens to AchievementController events
        AchievementController.shared().OnAchievementUnlocked += HandleOnAchievementUnlocked;
    }


    // Use this for initialization
    void Start()
    {
        activeWindow = null;
    }

    void OnDestroy()
    {
        // Unsubscribes so the achievement controller stops calling a destroyed manager.
        AchievementController.shared().OnAchievementUnlocked -= HandleOnAchievementUnlocked;
    }

    /// <summary>
    /// Responds to achievement completed events
    /// </summary>
    void HandleOnAchievementUnlocked(AchievementItem item)
    {
        if (SingletonMonoBehaviour<PrefabLibrary>.shared().prefabPopupNotification == null) return;

        // The popup is found by name and created only once, then reused for later achievements.
        panel = GameObject.Find("AchievementPopup");
        if (panel == null)
        {
            panel = Instantiate(SingletonMonoBehaviour<PrefabLibrary>.shared().prefabPopupNotification, Vector3.zero, Quaternion.identity) as GameObject;

            // Parented under the object tagged MainCanvas without keeping its world position, so
            // it takes the canvas layout.
            panel.GetComponent<RectTransform>().SetParent(GameObject.FindGameObjectWithTag("MainCanvas").transform, false);
            panel.name = "AchievementPopup";
        }

        panel.GetComponent<AutoPopupWithImage>().Setup(item.SOAchievement.achievementSprite, "Achievement Unlocked!\n" + item.SOAchievement.GetAchivementName());
        panel.GetComponent<AutoPopup>().Show();
    }

    /// <summary>
    /// Hides the heads up display.
    /// </summary>
    public void HideHUD()
    {
        foreach (Transform child in transform)
        {
            if (child.GetComponent<ConfirmationDialogController>() != null)
            {
                // Dialogs are cancelled through their own button handler instead of being
                // deactivated directly.
                child.GetComponent<ConfirmationDialogController>().ButtonCancleOnClick();
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the heads up display.
    /// </summary>
    public void ShowHUD()
    {
        foreach (Transform child in transform)
        {
            // Reactivates every child, including any dialog that HideHUD cancelled.
            child.gameObject.SetActive(true);
        }
    }

    private void StopMovement()
    {
        // Each Show method calls this first, even when it is hiding a window, so the player stops
        // moving.
        SingletonMonoBehaviour<SceneController>.shared().RoubPlayerObject.GetComponent<MoonBeingController>().Stop();
    }

    public void ShowMiniGameResult(bool showWindow, MiniGameType minigameType, int grade)
    {
        StopMovement();
        winMiniGame.SetActive(showWindow);
        // The reward is set even when showWindow is false.
        winMiniGame.GetComponent<MiniGameResultBoxHandler>().SetReward(minigameType, grade);
        activeWindowType = showWindow ? UIMenuWindowType.MinigameResult : UIMenuWindowType.None;
    }

    public void ShowRewardsWindow(bool showWindow)
    {
    }

    public void ShowPetcubatorWindow(bool showWindow, SOCraftingChance craftingChance)
    {
        StopMovement();
        winPetcubator.SetActive(showWindow);
        winPetcubator.transform.FindChild("PetcubatorManager").GetComponent<UIPetcubatorManager>().craftingChance = craftingChance;
        activeWindowType = showWindow ? UIMenuWindowType.Petcubator : UIMenuWindowType.None;
    }

    public void ShowPotionMakerWindow(bool showWindow, SOPotionMaker potionmaker)
    {
        StopMovement();
        if (Singleton<MiscGameDataManager>.shared() != null)
        {
            // The potion maker is recorded with the data manager only when that manager exists.
            Singleton<MiscGameDataManager>.shared().SetCurrentMenuWindow(UIMenuWindowType.PotionMaking, potionmaker);
        }
        winPotMaking.SetActive(showWindow);
        winPotMaking.GetComponentInChildren<UIPotMakingManager>().InitShop(potionmaker);
        activeWindowType = showWindow ? UIMenuWindowType.PotionMaking : UIMenuWindowType.None;
    }

    public void ShowApparatusWindow(bool showWindow)
    {
        StopMovement();
        winTracing.SetActive(showWindow);
        activeWindowType = showWindow ? UIMenuWindowType.ApparatusTracing : UIMenuWindowType.None;
    }

    public void ShowShopWindow(bool showWindow, SOShopItems shopItems)
    {
        StopMovement();
        winShop.SetActive(showWindow);
        winShop.GetComponentInChildren<UIShopManager>().InitShop(shopItems);
        activeWindowType = showWindow ? UIMenuWindowType.Shop : UIMenuWindowType.None;
    }

    public void ShowPetticleSelectionWindow(bool showWindow)
    {
        StopMovement();
        winPetSel.SetActive(showWindow);
        activeWindowType = showWindow ? UIMenuWindowType.PetticleSelection : UIMenuWindowType.None;
    }

    public void ShowInventoryWindow(bool showWindow)
    {
        StopMovement();
        winInventory.SetActive(showWindow);
        activeWindowType = showWindow ? UIMenuWindowType.Inventory : UIMenuWindowType.None;
    }

    public void ShowQuestWindow(bool showWindow)
    {
        StopMovement();
        winQuest.SetActive(showWindow);
        activeWindowType = showWindow ? UIMenuWindowType.Quest : UIMenuWindowType.None;
    }

    public void ShowAchievementProfileWindow(bool showWindow)
    {
        StopMovement();
        winAchievementProfile.SetActive(showWindow);
        activeWindowType = showWindow ? UIMenuWindowType.AchievementProfile : UIMenuWindowType.None;
    }

    public void ShowChempendiumWindow(bool showWindow)
    {
        StopMovement();
        winAchievementProfile.SetActive(showWindow);
        // Reuses the achievement profile window and switches it to the chempendium view; it is
        // tracked as Chempendium, so TriggerWindow treats it as a different window from
        // AchievementProfile.
        winAchievementProfile.GetComponentInChildren<UIProfileManager>().ViewChempendium();
        activeWindowType = showWindow ? UIMenuWindowType.Chempendium : UIMenuWindowType.None;
    }

    public void ShowMiniMapWindow()
    {
        // The minimap manager decides the new state, so isFullMask is read after the click to set
        // the type.
        SingletonMonoBehaviour<MinimapManager>.shared().MiniMapOnClick();
        bool isFullScreen = SingletonMonoBehaviour<MinimapManager>.shared().isFullMask;
        activeWindowType = isFullScreen ? UIMenuWindowType.Minimap : UIMenuWindowType.None;
    }

    public void CloseActiveWindow()
    {
        activeWindowType = UIMenuWindowType.None;
        activeWindow.AndroidBackOnClick(true);
    }

    public void TriggerWindow(UIMenuWindowType windowType)
    {
        // Trace: with Inventory open, a request for Quest or None returns here, while a request
        // for Inventory falls through and closes it. With nothing open, HasActiveWindow has
        // already reset activeWindowType to None, so the next check cannot match and the switch
        // opens the window.
        if ((HasActiveWindow) && ((windowType != activeWindowType) || (windowType == UIMenuWindowType.None)))
            return;

        if ((activeWindowType == windowType) && (windowType != UIMenuWindowType.None))
        {
            CloseActiveWindow();
            return;
        }

        // Only window types with a case here can be opened; any other type, including None, does
        // nothing.
        switch (windowType)
        {
            case UIMenuWindowType.AchievementProfile:
                ShowAchievementProfileWindow(true);
                break;
            case UIMenuWindowType.Chempendium:
                ShowChempendiumWindow(true);
                break;
            case UIMenuWindowType.Inventory:
                ShowInventoryWindow(true);
                break;
            case UIMenuWindowType.Minimap:
                ShowMiniMapWindow();
                break;
            case UIMenuWindowType.PetticleSelection:
                ShowPetticleSelectionWindow(true);
                break;
            case UIMenuWindowType.Quest:
                ShowQuestWindow(true);
                break;
        }

    }
}
