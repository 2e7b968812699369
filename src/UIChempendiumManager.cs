/*
 * Drives the Chempendium window. Each tab toggle calls ViewTab, which takes the group's active
 * toggle and shows the page matching its object name, with a tab-change sound. Enabling the window
 * pauses mob patrols, resets the tabs, and shows the Countries page. Disabling resumes patrols and
 * turns all tabs off.
 */
using Alriria.Core;

using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using TMPro;

public class UIChempendiumManager : MonoBehaviour
{
    public ChempendiumViewController chemViewController;

    public ToggleGroup itemTabToggleGroup;
    private Toggle currActiveTab;
    public List<Toggle> tabs;

    private static Dictionary<string, int> un;

    private void Start()
    {
        foreach (Toggle tab in tabs)
        {
            //Always remove the listner first just in case there's an existing one.
            tab.onValueChanged.RemoveAllListeners();
            // The listener fires on every change, including a toggle turning off, so ViewTab
            // returns early unless the value is true.
            tab.onValueChanged.AddListener(ViewTab);
        }
    }

    // Always reload all the button when enabled.
    void OnEnable()
    {
        if (SingletonMonoBehaviour<MobsManager>.shared())
        {
            SingletonMonoBehaviour<MobsManager>.shared().PauseAllPatrol();
        }
        
        itemTabToggleGroup.SetAllTogglesOff();
        // On the first enable, Start has not yet added the listeners, so nothing fires here; the
        // explicit Show below covers that case.
        tabs[0].isOn = true;
        
        chemViewController.Show(ChempendiumPageType.Countries);

        Singleton<FlurryAnalyticsController>.shared().LogOpenChempendium();
    }
   
    public void ViewTab(bool value)
    {
        if (!value)
        {
            return;
        }

        // The listener receives only the bool, so the tab comes from the group's active toggle
        // instead.
        Toggle curr = itemTabToggleGroup.ActiveToggles().FirstOrDefault();
        if (curr == null)
        {
            return;
        }
        this.currActiveTab = curr;
        
        AudioClip show = Resources.Load<AudioClip>("SFX/UI/SE68_UI_Menu_ChangeTab03");
        
        if (SingletonMonoBehaviour<AudioController>.shared())
        {
			SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(show, Vector3.zero);
        }

        // Tabs match by GameObject name. A renamed tab falls through to the default case and shows
        // Countries.
        switch (currActiveTab.name)
        {
            case "Tab Countries":
            {
				chemViewController.Show(ChempendiumPageType.Countries);
            }
            break;
            case "Tab Petticles":
            {
				chemViewController.Show(ChempendiumPageType.Petticles);
            }
            break;
            case "Tab Races":
            {
				chemViewController.Show(ChempendiumPageType.Races);
            }
            break;
            case "Tab Orbs":
            {
				chemViewController.Show(ChempendiumPageType.Orbs);
            }
            break;
            case "Tab Experiments":
            {
				chemViewController.Show(ChempendiumPageType.Experiments);
            }
            break;
            case "Tab Alcyons":
            {
				chemViewController.Show(ChempendiumPageType.Alcyons);
            }
            break;
            default:
			chemViewController.Show(ChempendiumPageType.Countries);
            break;
        }
    }

    public void OnDisable()
    {
        StopAllCoroutines();

        if (SingletonMonoBehaviour<MobsManager>.shared())
        {
            SingletonMonoBehaviour<MobsManager>.shared().ContinueAllPatrol();
        }

        itemTabToggleGroup.SetAllTogglesOff();
    }

    public void ExitChempendium()
    {
		AudioClip show = Resources.Load<AudioClip>("SFX/UI/SE67_UI_Menu&Popup_Close");
        if (SingletonMonoBehaviour<AudioController>.shared())
        {
			SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(show, Vector3.zero);
        }

        // Deactivating the parent disables this component, so OnDisable runs and resumes patrols.
        transform.parent.gameObject.SetActive(false);
    }
}
