/*
 * Spawns one toggle per petticle under this grid from the prefab, switches the first one on and
 * sizes the grid height to its rows. Each entry's click is forwarded with this viewer as sender,
 * and Reset destroys the spawned entries.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PetticleBondingViewer : MonoBehaviour
{
    public delegate void PetticleClickedDelegate(PetticleBondingViewer sender, PetticleBondingHandler handler);

    public event PetticleClickedDelegate onPetticleClicked;

    public GameObject PetticleBondingPrefab;
    List<SOPetticle> petticleList;
    List<GameObject> petticleGameObjectList;

    void Awake()
    {
        petticleGameObjectList = new List<GameObject>();
    }

    public void Reset()
    {
        foreach (var pet in petticleGameObjectList)
        {
            Destroy(pet);
        }
        petticleGameObjectList.Clear();
    }

    public void LoadPetticles(List<SOPetticle> pets)
    {
        Reset();

        petticleList = pets;

        foreach (var pet in petticleList)
        {
            var obj = Instantiate(PetticleBondingPrefab);
            obj.GetComponent<RectTransform>().SetParent(this.gameObject.GetComponent<RectTransform>(), false);
            obj.GetComponent<PetticleBondingHandler>().Petticle = pet;
            obj.GetComponent<PetticleBondingHandler>().onPetticleClicked += OnPetticleClicked;
            obj.GetComponent<Toggle>().group = this.GetComponent<ToggleGroup>();
            // The click subscription above is added before isOn is set, so switching the first
            // entry on reports that petticle as selected all the way up to the bonding menu.
            if (petticleGameObjectList.Count == 0)
            {
                obj.GetComponent<Toggle>().isOn = true;    
            }
            petticleGameObjectList.Add(obj);
        }

        // Five cells per row, rounded up: 12 petticles give ceil(12/5) = 3 rows, and an empty list
        // gives zero height.
        var rows = Mathf.CeilToInt(petticleList.Count / 5f);
        float height = GetComponent<GridLayoutGroup>().cellSize.y * rows;
        this.GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x,height);
    }

    void OnPetticleClicked(PetticleBondingHandler sender)
    {
        if (onPetticleClicked != null)
            onPetticleClicked(this, sender);
    }
}
