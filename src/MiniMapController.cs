/*
 * Minimap menu window. Enabling it makes it the active window, and the Android back action
 * switches the map view and turns the panel image back on.
 */
using UnityEngine;
using Alriria.Core;
using UnityEngine.UI;

public class MiniMapController : BaseUIMenuManager {
    public MinimapManager minimapManager;
    public UnityEngine.UI.Image minimapPanel;

    void OnEnable()
    {
        if (UIGeneralManager.shared() != null)
            UIGeneralManager.shared().activeWindow = this;
    }

    public override bool AndroidBackOnClick(bool forceClose = false) {
        base.AndroidBackOnClick(forceClose);

        if(minimapManager)
            minimapManager.MiniMapOnClick();

        if (minimapPanel)
            minimapPanel.enabled = true;

        // Always reports the back action as handled.
        return true;
    }
}
