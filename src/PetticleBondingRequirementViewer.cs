/*
 * Spawns one toggle entry under this grid for each bonding item requirement of a petticle, turns
 * the first one on and sizes the grid to its rows. It reports whether every entry is adequate, and
 * clicking an entry sends its item to the detail handler.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PetticleBondingRequirementViewer : MonoBehaviour
{
    public GameObject requirementPrefab;
    public ItemRequirementDetailHandler detailHandler;
    List<GameObject> requirementGameObjectList; 

    void Awake()
    {
        requirementGameObjectList = new List<GameObject>();
    }

    /// <summary>
    /// The list is cleared right away because Destroy removes the objects only at the end of the
    /// frame, and the adequacy check must see only the new entries.
    /// </summary>
    void Reset()
    {
        foreach (var obj in requirementGameObjectList)
        {
            Destroy(obj);
        }
        requirementGameObjectList.Clear();
    }
    
    public void LoadPetticleRequirement(SOPetticle pet)
    {
        Reset();

        foreach (var item in pet.bondingRequirement.items)
        {
            var obj = Instantiate(requirementPrefab);
            obj.GetComponent<ItemRequirementHandler>().Item = item;
            obj.GetComponent<ItemRequirementHandler>().onRequirementItemClicked += OnRequirementItemClicked;
            obj.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(),false);
            obj.GetComponent<Toggle>().group = this.GetComponent<ToggleGroup>();
            // The first entry spawned is switched on, so the group starts with one selection.
            if (requirementGameObjectList.Count == 0)
            {
                obj.GetComponent<Toggle>().isOn = true;    
            }
            requirementGameObjectList.Add(obj);
        }

        // Three cells per row, rounded up: seven items give ceil(7/3) = 3 rows, so the height is
        // three cell heights; no items give zero height.
        var rows = Mathf.CeilToInt(pet.bondingRequirement.items.Count / 3f);
        float height = GetComponent<GridLayoutGroup>().cellSize.y * rows;
        GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x,height);
    }

    void OnRequirementItemClicked(ItemRequirementHandler sender)
    {
        detailHandler.SetItem(sender.Item.item);
    }

    public bool IsItemRequirementMeet {
        get {
            // With no requirement entries, this stays true.
            bool a = true;
            foreach (var obj in requirementGameObjectList)
            {
                a = a && obj.GetComponent<ItemRequirementHandler>().IsAdequate;
            }
            return a;
        }
    }
}
