/*
 * Vertical variant of the container. Entries join the ToggleGroup but are not subscribed to
 * OnContentDestroyed, so destroyed entries stay in contents until ClearContent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemListContainerViewer : ContainerViewer {
	public override void AddContent (GameObject item)
	{
		item.GetComponent<Toggle>().group = GetComponent<ToggleGroup>(); 
		item.GetComponent<RectTransform>().SetParent(this.GetComponent<RectTransform>(),false);
		contents.Add(item);
	}

	public override void UpdateContainerSize ()
	{
		// Height for 5 rows of 80 with spacing 4 and padding 10+10: 84*5 + 20 - 4 = 436.
		float size = (GetComponent<GridLayoutGroup>().cellSize.y + GetComponent<GridLayoutGroup>().spacing.y) * contents.Count;
		size += GetComponent<GridLayoutGroup>().padding.top;
		size += GetComponent<GridLayoutGroup>().padding.bottom;
		size -= GetComponent<GridLayoutGroup>().spacing.y;
		this.GetComponent<RectTransform>().sizeDelta = new Vector2(this.GetComponent<RectTransform>().sizeDelta.x, size);
	}

	/// <summary>
	/// Select the first item shown in the list.
	/// </summary>
	public void SelectFirstItem(){
		if(contents.Count > 0){
			// Turning the toggle on raises its onValueChanged, so the first entry reacts as if
			// tapped.
			contents[0].GetComponent<Toggle>().isOn = true;
		}
	}
}
