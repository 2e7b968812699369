/*
 * Runs the save-slot window of the main menu. OnEnable fills every slot from GameSessionManager
 * and subscribes to its events. Choosing a slot either imports the existing save and continues, or
 * requests a new game and starts, and then makes the window non-interactable. Deleting takes two
 * steps: the delete button records the slot and shows a confirmation, and deleteSaveGameSlot then
 * deletes locally and, when online, through the API.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Alriria.Core;

public class SaveGameWindowPanel : MonoBehaviour
{
    public MainMenuManager manager;
    public GameObject window;
    public GameObject menuWindow, confirmationWindow;
    public ToggleGroup toggleGroup;
    public SaveGameSlot[] slots;

    private CanvasGroup windowCanvasGroup;

    private SaveGameSlot deletedSaveGameSlot;

	// Use this for initialization
	void Awake ()
    {
        windowCanvasGroup = window.GetComponent<CanvasGroup>();
	}

    public void OnEnable()
    {
        this.setupSlots();

        this.windowCanvasGroup.interactable = true;
    }

    public void setupSlots()
    {

        for (int i = 0; i < this.slots.Length; i++)
        {
            this.slots[i].slotIndex = i;
            // Handlers are removed before being added so repeated OnEnable calls do not stack
            // duplicate subscriptions; slotIndex equals the array position.
            this.slots[i].onSlotSelected -= onSlotSelected;
            this.slots[i].onDeleteSlotSelected -= onDeleteSlotSelected;
            this.slots[i].onSlotSelected += onSlotSelected;
            this.slots[i].onDeleteSlotSelected += onDeleteSlotSelected;

            // A null result means slot i has no save, so it shows the new-game panel.
            JsonGameData gameData = GameSessionManager.shared().loadOnSlot(i);
            if (gameData == null)
            {
                this.slots[i].reset();
            }
            else
            {
                this.slots[i].set(
                    gameData.player_position.getArea(),
                    gameData.roub.Level.ToString(),
                    gameData.date_time);
            }
        }
    }

    void onDeleteSlotSelected(SaveGameSlot sender)
    {
        this.deletedSaveGameSlot = sender;
        this.setConfirmationWindow(true);
    }

    public void deleteSaveGameSlot()
    {
        // With no pending slot this does nothing; the field is cleared at the end, so a repeated
        // confirm is also a no-op.
        if (deletedSaveGameSlot == null)
            return;

        if (GameManager.isOnline)
        {
            var client = new DeleteSaveGameApiClient();
            client.Delete(deletedSaveGameSlot.slotIndex);
        }
        GameSessionManager.shared().deleteOnSlot(deletedSaveGameSlot.slotIndex);
        deletedSaveGameSlot.reset();
        this.deletedSaveGameSlot = null;
    }

    public void setConfirmationWindow(bool isActive)
    {
        this.confirmationWindow.SetActive(isActive);
        this.menuWindow.SetActive(!isActive);
    }

    public void closeWindow()
    {
        this.window.SetActive(false);
    }

    public void loadSlot()
    {
        // Uses the first active toggle; openWindow turns slot 0 on so one is normally selected.
        var toggle = this.toggleGroup.ActiveToggles().FirstOrDefault();
        var slot = toggle.GetComponent<SaveGameSlot>();
        this.onSlotSelected(slot);
    }

    void onSlotSelected(SaveGameSlot sender)
    {
        // Set before loading or starting so the session uses this slot.
        GameSessionManager.shared().activeSlot = sender.slotIndex;

        if (sender.hasSaveGame)
        {
            // Reloads the slot from GameSessionManager rather than reusing data from setupSlots.
            GameSessionManager.shared().loadOnSlot(sender.slotIndex).ImportToDatabase();
            this.manager.CONTINUEGAME();
        }
        else
        {
            var client = new NewSaveGameApiClient();
            client.NewGame(GameManager.platformType, sender.slotIndex);
            this.manager.STARTGAME();
        }
        
        // Blocks further input on the window; OnEnable makes it interactable again.
        this.windowCanvasGroup.interactable = false;
    }

    public void openWindow()
    {
        this.window.SetActive(true);
        this.setConfirmationWindow(false);
        this.toggleGroup.SetAllTogglesOff();
        this.slots[0].GetComponent<Toggle>().isOn = true;
    }

}
