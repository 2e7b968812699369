/*
 * Holds a list of spawned content GameObjects laid out by a GridLayoutGroup. Each added entry
 * joins the shared ToggleGroup, so selecting one deselects the others. The container removes an
 * entry from its list when that entry reports being destroyed, then resizes its own width to fit
 * what remains.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ContainerViewer : MonoBehaviour {
	public List<GameObject> contents;

	void Awake(){
		// Recreated in Awake, so any list set in the Inspector is discarded.
		contents = new List<GameObject> ();
	}

	public virtual void ClearContent(){
		for(int i=0; i<contents.Count; i++){
			GameObject go = contents[i];
			Destroy(go);
		}
		contents.Clear();
	}

	public virtual void AddContent(GameObject item){
		item.GetComponent<Toggle>().group = GetComponent<ToggleGroup>(); 
		item.GetComponent<RectTransform>().SetParent(this.GetComponent<RectTransform>(),false);
		item.GetComponent<ContentViewer>().OnContentDestroyed += HandleOnContentDestroyed;
		contents.Add(item);
	}

	protected void HandleOnContentDestroyed (GameObject sender)
	{
		contents.Remove(sender);
		UpdateContainerSize();
	}

	public virtual void AddContent(GameObject[] items){
		for(int i=0; i<items.Length; i++){
			GameObject go = items[i];
			AddContent(go);
		}
	}

	public virtual void UpdateContainerSize(){
		// Width fits one row: 3 cells of 100 with spacing 10 and padding 5+5 gives 330+10-10 =
		// 330, because the last cell has no trailing gap.
		float size = (GetComponent<GridLayoutGroup>().cellSize.x + GetComponent<GridLayoutGroup>().spacing.x) * contents.Count;
		size += GetComponent<GridLayoutGroup>().padding.left;
		size += GetComponent<GridLayoutGroup>().padding.right;
		size -= GetComponent<GridLayoutGroup>().spacing.x;
		this.GetComponent<RectTransform>().sizeDelta = new Vector2(size, this.GetComponent<RectTransform>().sizeDelta.y);
	}
	
	public virtual void AllTogglesOff (){
		GetComponent<ToggleGroup>().SetAllTogglesOff();
	}
}
