/*
 * Tracks the game's HUD windows and opens or closes them as a singleton. Awake gathers the
 * assigned window fields into one list. AddHUDObject and OpenQuestReward add further entries at
 * run time, and AnyWindowOpened and HideAll work over that list. Each Open method activates a
 * window and then configures its handler component, and the four menu openers also close the menu
 * bar. Quest reward panels are instantiated under the MainCanvas and register this object in their
 * delegates list. ResultPanelOnExit later removes a panel from the list and destroys it.
 */
using System.Collections.Generic;
using UnityEngine;

public class HUDMenuContoller : Alriria.Core.SingletonMonoBehaviour<HUDMenuContoller>, ResultPanelDelegate
{
    //Gameobject Handler
    public GameObject MenuBarHandler;
    public GameObject MenuInventory;
    public GameObject MenuQuest;
    public GameObject MenuHeroStatus;
    public GameObject MenuPetticleStatus;
    public GameObject ShopItem;
    public GameObject ShopPetticle;
    public GameObject ShopPotionMaker;
    public GameObject MiniGameReward;

    /// <summary>
    /// Windows checked by AnyWindowOpened and deactivated by HideAll. Awake adds only assigned
    /// fields, but entries can later be destroyed objects, so both loops test each entry against
    /// null before using it.
    /// </summary>
    private List<GameObject> HUDs = new List<GameObject>();

    /// <summary>
    /// Each assigned field is added at most once here. An unassigned inspector slot is skipped
    /// rather than stored as null.
    /// </summary>
    private void Awake()
    {
        if (MenuBarHandler != null)
        {
            HUDs.Add(MenuBarHandler);
        }

        if (MenuInventory != null)
        {
            HUDs.Add(MenuInventory);
        }

        if (MenuQuest != null)
        {
            HUDs.Add(MenuQuest);
        }

        if (MenuHeroStatus != null)
        {
            HUDs.Add(MenuHeroStatus);
        }

        if (MenuPetticleStatus != null)
        {
            HUDs.Add(MenuPetticleStatus);
        }

        if (ShopItem != null)
        {
            HUDs.Add(ShopItem);
        }

        if (ShopPetticle != null)
        {
            HUDs.Add(ShopPetticle);
        }

        if (ShopPotionMaker != null)
        {
            HUDs.Add(ShopPotionMaker);
        }

        if (MiniGameReward != null)
        {
            HUDs.Add(MiniGameReward);
        }
    }

    /// <summary>
    /// The Contains check keeps the list free of duplicates, so registering a window twice still
    /// leaves one entry.
    /// </summary>
    public void AddHUDObject(GameObject obj)
    {
        if (!HUDs.Contains(obj)) { HUDs.Add(obj); }
    }

    /// <summary>
    /// Removing an object that is not in the list does nothing.
    /// </summary>
    public void RemoveHUDObject(GameObject obj)
    {
        if (HUDs.Contains(obj)) { HUDs.Remove(obj); }
    }

    /// <summary>
    /// The menu bar is passed as the exception, so a menu bar that is open on its own yields false.
    /// </summary>
    public bool AnyWindowOpenedExceptMenuBar()
    {
        return AnyWindowOpened(MenuBarHandler);
    }

    /// <summary>
    /// Returns true at the first entry that is active in the hierarchy and is not the exception;
    /// with no exception, every active entry counts. For example, with the menu bar active and the
    /// inventory inactive, this call returns true, while AnyWindowOpenedExceptMenuBar returns
    /// false. A window under an inactive parent counts as closed.
    /// </summary>
    public bool AnyWindowOpened(GameObject exception=null)
    {
        foreach (GameObject hud in HUDs)
        {
            if (hud != null)
            {
                if(hud.activeInHierarchy == true && hud != exception)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Needs MenuBarHandler assigned and carrying a MenuBarHandler component. The four menu openers
    /// call this after opening their window.
    /// </summary>
    public void CloseMenuBar()
    {
        MenuBarHandler.GetComponent<MenuBarHandler>().CLOSE();
    }

    /// <summary>
    /// Each open window is closed through its handler's CLOSE instead of SetActive(false). Unlike
    /// Awake, nothing here checks for null, so every field except MiniGameReward must be assigned.
    /// The minigame reward box and quest reward panels are not closed here.
    /// </summary>
    public void CloseAllOpenedWindow()
    {
        if (MenuBarHandler.activeSelf)
        {
            MenuBarHandler.GetComponent<MenuBarHandler>().CLOSE();
        }

        if (MenuHeroStatus.activeSelf)
        {
            MenuHeroStatus.GetComponent<HeroStatusBoxHandler>().CLOSE();
        }

        if (MenuInventory.activeSelf)
        {
            MenuInventory.GetComponent<InventoryItemBoxHandler>().CLOSE();
        }

        if (MenuQuest.activeSelf)
        {
            MenuQuest.GetComponent<QuestBoxHandler>().CLOSE();
        }

        if (MenuPetticleStatus.activeSelf)
        {
            MenuPetticleStatus.GetComponent<PetticleBoxHandler>().CLOSE();
        }

        if (ShopItem.activeSelf)
        {
            ShopItem.GetComponent<ShopBoxHandler>().CLOSE();
        }

        if(ShopPetticle.activeSelf)
        {
            ShopPetticle.GetComponent<PetticleBondingBoxHandler>().CLOSE();
        }

        if(ShopPotionMaker.activeSelf)
        {
            ShopPotionMaker.GetComponent<PotionMakerBoxHandler>().CLOSE();
        }
    }

    /// <summary>
    /// Deactivates every listed entry directly, including entries added at run time, without
    /// calling any handler's CLOSE.
    /// </summary>
    public void HideAll()
    {
        foreach(GameObject hud in HUDs)
        {
            if(hud != null)
            {
                hud.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The window is activated first, then its handler's OPEN runs, and only then is the menu bar
    /// closed. The next three openers follow the same order.
    /// </summary>
    public void OpenInventory()
    {
        MenuInventory.SetActive(true);
        MenuInventory.GetComponent<InventoryItemBoxHandler>().OPEN();
        CloseMenuBar();
    }

    public void OpenQuest()
    {
        MenuQuest.SetActive(true);
        MenuQuest.GetComponent<QuestBoxHandler>().OPEN();
        CloseMenuBar();
    }

    public void OpenHeroStatus()
    {
        MenuHeroStatus.SetActive(true);
        MenuHeroStatus.GetComponent<HeroStatusBoxHandler>().OPEN();
        CloseMenuBar();
    }

    public void OpenPetticleStatus()
    {
        MenuPetticleStatus.SetActive(true);
        MenuPetticleStatus.GetComponent<PetticleBoxHandler>().OPEN();
        CloseMenuBar();
    }

    /// <summary>
    /// Buying and selling share the ShopItem window. SetActor runs before the content call, the
    /// same order used by the petticle shop and potion maker openers. None of these shop openers
    /// closes the menu bar.
    /// </summary>
    public void OpenBuyShopItem(SOShopItems items, SOActor actor)
    {
        ShopItem.SetActive(true);
        ShopItem.GetComponent<ShopBoxHandler>().SetActor(actor);
        ShopItem.GetComponent<ShopBoxHandler>().BuyShop(items);
    }

    public void OpenSellShopItem(SOActor actor)
    {
        ShopItem.SetActive(true);
        ShopItem.GetComponent<ShopBoxHandler>().SetActor(actor);
        ShopItem.GetComponent<ShopBoxHandler>().SellShop();
    }

    public void OpenShopPetticle(SOPettaker petticleShop, SOActor actor)
    {
        ShopPetticle.SetActive(true);
        ShopPetticle.GetComponent<PetticleBondingBoxHandler>().SetActor(actor);
        ShopPetticle.GetComponent<PetticleBondingBoxHandler>().SetPetticleList(petticleShop);
    }

    public void OpenPotionMaker(SOPotionMaker potionMaker, SOActor actor)
    {
        ShopPotionMaker.SetActive(true);
        ShopPotionMaker.GetComponent<PotionMakerBoxHandler>().SetActor(actor);
        ShopPotionMaker.GetComponent<PotionMakerBoxHandler>().SetPotionMaker(potionMaker);
    }

    /// <summary>
    /// The grade goes to the reward box unchanged. On console input the box becomes the selected
    /// object, so controller navigation starts on it.
    /// </summary>
    public void OpenMiniGameResult(MiniGameType minigame, int minigameGrade)
    {
        MiniGameReward.SetActive(true);
        MiniGameReward.GetComponent<MiniGameResultBoxHandler>().SetReward(minigame, minigameGrade);

        if(Alriria.Core.SingletonMonoBehaviour<Alriria.Core.InputManager>.shared().isOnConsole)
        {
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(MiniGameReward);
        }
    }

    /// <summary>
    /// Creates a new panel on every call and requires an object tagged MainCanvas. The panel is
    /// parented without keeping its world position, then reset to the centre at unit scale. Adding
    /// it to HUDs lets AnyWindowOpened count it for as long as it exists.
    /// </summary>
    public void OpenQuestReward(SOQuest quest)
    {
        GameObject resultPanelObj = (GameObject)Instantiate(Alriria.Core.SingletonMonoBehaviour<PrefabLibrary>.shared().prefabResultPanel, Vector3.zero, Quaternion.identity);
        resultPanelObj.GetComponent<RectTransform>().SetParent(GameObject.FindGameObjectWithTag("MainCanvas").transform, false);
        resultPanelObj.GetComponent<RectTransform>().localPosition = Vector3.zero;
        resultPanelObj.GetComponent<RectTransform>().localScale = Vector3.one;

        resultPanelObj.GetComponent<ResultPanelController>().Subtitle = "-Quest: " + SmartLocalization.LanguageManager.Instance.GetTextValue(quest.objectID) + " -";
        resultPanelObj.GetComponent<ResultPanelController>().delegates.Add(gameObject);

        HUDs.Add(resultPanelObj);

        if (Alriria.Core.SingletonMonoBehaviour<Alriria.Core.InputManager>.shared().isOnConsole)
        {
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(resultPanelObj);
        }
    }

    /// <summary>
    /// The panel is taken out of the list before it is destroyed, so no stale entry is left behind.
    /// </summary>
    public void ResultPanelOnExit(GameObject sender)
    {
        HUDs.Remove(sender);
        Destroy(sender);
    }

}
