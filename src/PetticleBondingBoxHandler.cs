/*
 * Runs the petticle bonding menu. Tab panes and the petticles picked in them feed the detail pane,
 * the picked petticle is kept in the PetticleSupplier, and the bonding button is enabled only when
 * the detail pane reports that requirements and price are met. Bonding loads the bonding scene
 * additively, then mutes audio and hides this canvas until that scene's manager raises OnDestroy,
 * which restores both.
 */
using UnityEngine;
using Alriria.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class PetticleBondingBoxHandler : MenuHandlerSingletonMonoBehaviour<PetticleBondingBoxHandler>
{
    public PetticleBondingPaneHandler currentTab;
    public List<PetticleBondingPaneHandler> paneHandlers;
    public PetticleBondingDetailHandler detailHandler;
    public Button bondingButton;
    public GameObject backButton;
    
    private List<SOPetticle> petticleList;
    public PetticleSupplier supplier;

    public GameObject shopActorHandler;

    /// <summary>
    /// Passing no actor hides the shop actor panel; any actor shows the panel and hands the actor
    /// to its ShopActorHandler.
    /// </summary>
    public void SetActor(SOActor actor = null) {
        if (actor == null) {
            shopActorHandler.SetActive(false);
        } else {
            shopActorHandler.SetActive(true);
            shopActorHandler.GetComponent<ShopActorHandler>().SetActor(actor);
        }
    }

    void Awake()
    {
        foreach (var pane in paneHandlers)
        {
            pane.onTabClicked += OnTabClicked;
            pane.onPetticleClicked += OnPetticleClicked;
        }

        bondingButton.onClick.AddListener(Bonding);

        supplier = this.gameObject.GetComponent<PetticleSupplier>();
    }

    public void SetPetticleList(SOPettaker pettaker)
    {
        OPEN();
        if (SingletonMonoBehaviour<InputManager>.shared().isOnConsole)
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(backButton);
        this.petticleList = pettaker.PetticleList;
        // currentTab must already be assigned, because OnTabClicked resets it before switching. On
        // this call sender and currentTab are the same pane, so that pane is simply reloaded.
        this.OnTabClicked(currentTab);
    }

    void OnTabClicked(PetticleBondingPaneHandler sender)
    {
        currentTab.Reset();
        currentTab = sender;
        currentTab.LoadPetticles(petticleList);
        sender.GetComponent<RectTransform>().SetAsLastSibling();
    }

    void OnPetticleClicked(PetticleBondingPaneHandler sender, PetticleBondingViewer viewer, PetticleBondingHandler handler)
    {
        supplier.petticle = handler.Petticle;
        RefreshDetailPetticle(handler.Petticle);
    }

    void Bonding()
    {
        supplier.BondingPetticle();
        RefreshDetailPetticle(supplier.petticle);
        Singleton<GameManager>.shared().SetBondingPetticleID(supplier.petticle.objectID);

        UnityEngine.SceneManagement.SceneManager.LoadScene("Scene.PetticleBonding",UnityEngine.SceneManagement.LoadSceneMode.Additive);
        // Subscribing waits one frame, because the objects of an additively loaded scene exist
        // only from the next frame.
        StartCoroutine(SetDelegate());
    }

    IEnumerator SetDelegate() {
        yield return null;
        SingletonMonoBehaviour<PetticleBondingManager>.shared().OnDestroy += HandleOnDestroy;
        SingletonMonoBehaviour<AudioController>.shared().SetVolume(0f);
        GetComponentInParent<Canvas>().enabled = false;
    }

    /// <summary>
    /// Unsubscribes before restoring volume and canvas, so the next bonding run can subscribe again
    /// without leaving a duplicate handler.
    /// </summary>
    void HandleOnDestroy(GameObject sender, SOPetticleRif petticle)
    {
        SingletonMonoBehaviour<PetticleBondingManager>.shared().OnDestroy -= HandleOnDestroy;
        SingletonMonoBehaviour<AudioController>.shared().SetVolume(1f);
        GetComponentInParent<Canvas>().enabled = true;
    }

    void RefreshDetailPetticle(SOPetticle petticle)
    {
        var detail = detailHandler.SetPetticle(petticle);
        bondingButton.interactable = detail;
    }
}
