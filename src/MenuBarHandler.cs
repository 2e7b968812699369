/*
 * Toggles the menu bar open or closed through the animator's isOpen flag and plays the matching
 * sound. When opening on console, it selects the first menu button for navigation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Alriria.Core;

public class MenuBarHandler : MenuHandlerSingletonMonoBehaviour<MenuBarHandler>
{
    
    public List<Button> Menus;
    Button currSelectedMenu;

    public void TRIGGER()
    {
        // Toggling is refused while the main camera carries a BattleManager.
        if (Camera.main.GetComponent<BattleManager>())
        {
            return;
        }

        if (!animator.GetBool("isOpen"))
        {
            OPEN();
        }
        else
        {
            CLOSE();
        }
    }

    public bool GetIsOpen()
    {
        return animator.GetBool("isOpen");
    }
    public override void OPEN()
    {
        if(InputManager.shared().isOnConsole)
        {
            // On console, Menus must hold at least one button.
            EventSystem.current.SetSelectedGameObject(Menus[0].gameObject);

        }
        animator.SetBool("isOpen", true);
        GetComponent<AudioSource>().clip = openSound;
        // A spatialBlend of 0 plays the clip as 2D, whatever the listener's position.
        GetComponent<AudioSource>().spatialBlend = 0;
        GetComponent<AudioSource>().Play();


    }

    public override void CLOSE()
    {

        animator.SetBool("isOpen", false);
        GetComponent<AudioSource>().clip = closeSound;
        GetComponent<AudioSource>().spatialBlend = 0;
        GetComponent<AudioSource>().Play();
    }
}
