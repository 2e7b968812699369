/*
 * Builds a horizontal row of selectable petticle entries from a list and relays their value
 * changes outward. SetPetticles destroys the previous entries, instantiates one prefab per
 * non-null item with a running index, then widens its own RectTransform to fit them. Each entry
 * joins this object's ToggleGroup and reports changes to OnPetticleValueChanged. That method
 * re-raises them as onPetticleValueChanged with this viewer as the sender.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Alriria.Core;
using System.Linq;

public class PetticleViewer : MonoBehaviour {

	public GameObject petticlePrefab;

    public delegate void PetticleValueChangedDelegate(PetticleViewer sender, PetticleHandler handler);
    public event PetticleValueChangedDelegate onPetticleValueChanged;

	private List<PetticleItem> petticleList;
	public bool isPetticleAccessible = true;
	private List<GameObject> petticleGameObjects = new List<GameObject>();
	/// <summary>
	/// First index handed to entries; with three items they get 5, 6 and 7.
	/// </summary>
	private int startIdx = 5;

	void Reset() {
		foreach (GameObject item in petticleGameObjects) {
			Destroy(item);
		}
		petticleGameObjects.Clear ();
	}

	public void SetPetticles(List<PetticleItem> petticleList) {
		Reset ();
		int petticleIndex = startIdx;
		foreach (PetticleItem petticle in petticleList) {
			// Null items are skipped without consuming an index, so the indices stay consecutive.
			if(petticle == null) continue;
			petticleGameObjects.Add( CreatePetticleObject (petticle, petticleIndex) );
			petticleIndex++;
		}
		// The width counts one cell plus spacing per entry, e.g. cell 80 and spacing 10 with three
		// entries give 270.
		float cellWidth = GetComponent<GridLayoutGroup>().cellSize.x + GetComponent<GridLayoutGroup>().spacing.x;
		GetComponent<RectTransform> ().sizeDelta = new Vector2 (cellWidth * petticleGameObjects.Count, GetComponent<RectTransform>().sizeDelta.y);
	}

    private GameObject CreatePetticleObject(PetticleItem pet, int petticleIndex)
    {
        var instance = GameObject.Instantiate(petticlePrefab);
        instance.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(), false);

        instance.GetComponent<Toggle>().group = GetComponent<ToggleGroup>();
        instance.GetComponent<Toggle>().interactable = isPetticleAccessible;
        instance.GetComponent<PetticleHandler>().Petticle = pet;
        instance.GetComponent<PetticleHandler>().PetticleIndex = petticleIndex;
		instance.GetComponent<PetticleHandler> ().OnPetticleValueChanged += OnPetticleValueChanged;
        return instance;
    }

    private void OnPetticleValueChanged(PetticleHandler sender)
    {
        if (onPetticleValueChanged != null)
        {
            onPetticleValueChanged(this, sender);
        }
    }
}
