/*
 * Rebuilds the bar from a list. Old slot objects are destroyed, one petticleTopPrefab is
 * instantiated per entry, and each slot's click is relayed with this viewer as sender. Null
 * entries become empty slots because LoadPetticle hides their parts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Alriria.Core;

//This class will load the Equipped Petticles to top MenuBarUI
public class PetticleTopViewer : MonoBehaviour {

    public delegate void PetticleValueChangedDelegate(PetticleTopViewer sender, PetticleTopHandler handler);
    public event PetticleValueChangedDelegate OnPetticleValueChanged;
    public GameObject petticleTopPrefab;

    /// <summary>
    /// Slot objects made by the last SetPetticles call; Reset destroys exactly these.
    /// </summary>
    List<GameObject> petticleGameObjects = new List<GameObject>();


    public void SetPetticles(List<PetticleItem> petticles)
    {
        Reset();
        int counter = 0;
        foreach (PetticleItem it in petticles)
        {
            GameObject go = GameObject.Instantiate(petticleTopPrefab);
            go.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(), false);
            // The index follows list order from 0, so the fourth entry gets 3, which
            // PetticleTopHandler uses to choose its shadow.
            go.GetComponent<PetticleTopHandler>().PetticleIndex = counter++;
            go.GetComponent<PetticleTopHandler>().LoadPetticle(it);
            go.GetComponent<PetticleTopHandler>().OnPetticleValueChanged += onPetticleValueChanged;
            petticleGameObjects.Add(go);
        }
    }

    void Reset()
    {
        foreach (GameObject obj in petticleGameObjects)
        {
            Destroy(obj);
        }
        petticleGameObjects.Clear();
    }

    void onPetticleValueChanged(PetticleTopHandler sender)
    {
        if(OnPetticleValueChanged != null)
        {
            OnPetticleValueChanged(this, sender);
        }
    }

}
