/*
 * Lets the player move petticles between the equipped bar and the inventory by clicking two slots,
 * or view one petticle's details in info mode. Both viewers report clicks into one pending list of
 * indices. Once the list holds two indices, PetticleManager swaps or unequips, the list is
 * emptied, and both viewers are rebuilt from PetticleManager. The info toggle switches clicks over
 * to opening infoHandler and drops any half-finished pick.
 */
using System.Collections.Generic;
using UnityEngine;
using Alriria.Core;
using UnityEngine.EventSystems;

public class PetticleBoxHandler : MenuHandlerSingletonMonoBehaviour<PetticleBoxHandler>
{
    public PetticleTopViewer petticleEquippedViewer;
    public PetticleViewer petticleInventoryViewer;
    public GameObject infoHandler;
    public UnityEngine.UI.Toggle buttonInfo;
    
    bool isInfoMode;
    /// <summary>
    /// Indices picked so far for the current swap, in click order. The list is cleared after each
    /// swap and whenever info mode changes.
    /// </summary>
    List<int> swappedPetticle;

    public AudioClip selectedSound;
    public GameObject backButton;

    // Use this for initialization
    void Awake()
    {
        petticleInventoryViewer.onPetticleValueChanged += OnPetticleValueChanged;
        petticleEquippedViewer.OnPetticleValueChanged += OnPetticleValueChanged;
        swappedPetticle = new List<int>();

        buttonInfo.onValueChanged.AddListener(OnInfoButtonClicked);

        isInfoMode = false;
    }

    public override void OPEN()
    {
        base.OPEN();
        Refresh();
        if(InputManager.shared().isOnConsole)
        {
            EventSystem.current.SetSelectedGameObject(backButton);
        }
    }

    private void Refresh()
    {
        petticleInventoryViewer.SetPetticles(PetticleManager.shared().GetInventoryPetticles());
        petticleEquippedViewer.SetPetticles(PetticleManager.shared().GetEquippedPetticles());
    }

    private void OnInfoButtonClicked(bool value)
    {
        isInfoMode = value;
        swappedPetticle.Clear();
    }

    private void OnPetticleValueChanged(PetticleTopViewer sender, PetticleTopHandler handler)
    {
        // Clicks on the equipped bar always count as a pick, because those buttons carry no on/off
        // state.
        if (!isInfoMode)
            PetticleValueChanged(true, handler.PetticleIndex, false, handler.gameObject);
        else
            ShowInfo(handler.Petticle);
    }

    private void OnPetticleValueChanged(PetticleViewer sender, PetticleHandler handler)
    {
        // An inventory toggle adds its index when turned on and removes it when turned off, so
        // deselecting undoes a pick.
        if(!isInfoMode)
            PetticleValueChanged(handler.toggle.isOn, handler.PetticleIndex, true, handler.gameObject);
        else
            ShowInfo(handler.Petticle);
    }

    private void ShowInfo(PetticleItem pet)
    {
        if (pet == null)
            return;
        infoHandler.SetActive(true);
        infoHandler.GetComponent<PetticleInfoHandler>().Petticle = pet;
        infoHandler.GetComponent<PetticleInfoHandler>().OPEN();
        if (SingletonMonoBehaviour<InputManager>.shared().isOnConsole)
        {
            EventSystem.current.SetSelectedGameObject(infoHandler);
        }
    }

    private void PetticleValueChanged(bool state, int idx, bool isOnInventory,GameObject handlerObject)
    {
        audioSource.clip = selectedSound;
        audioSource.Play();

        if (state)
            swappedPetticle.Add(idx);
        else
            swappedPetticle.Remove(idx);
        // Only the first two picks are used, and isOnInventory describes only the latest click.
        // Picking the same slot twice with the last click on the bar, such as [2,2], unequips it.
        // Any other pair, such as [0,5], is swapped.
        if (swappedPetticle.Count >= 2)
        {
            int lhs = swappedPetticle[0];
            int rhs = swappedPetticle[1];
            if(lhs.Equals(rhs) && !isOnInventory)
                PetticleManager.shared().UnequipPetticle(lhs);
            else
                PetticleManager.shared().SwapPetticle(lhs,rhs);

            swappedPetticle.Clear();
            petticleInventoryViewer.SetPetticles(PetticleManager.shared().GetInventoryPetticles());
            petticleEquippedViewer.SetPetticles(PetticleManager.shared().GetEquippedPetticles());
            // The rebuild replaces the slot objects, so console focus moves to backButton.
            if (InputManager.shared().isOnConsole)
            {
                EventSystem.current.SetSelectedGameObject(backButton);
            }
        }
    }
}
