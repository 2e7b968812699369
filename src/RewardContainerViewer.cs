/*
 * Lays out reward entries with an OR label between each pair, without toggles or destroy tracking.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardContainerViewer : ContainerViewer {
	public Font orFont;

	public override void AddContent (GameObject item)
	{
		item.GetComponent<RectTransform>().SetParent(this.GetComponent<RectTransform>(),false);
		contents.Add(item);
	}

	public override void AddContent (GameObject[] items)
	{
		if(items.Length == 0){
			return;
		}
		int i = 0;
		// Stops one short so the last item gets no trailing label: three items A, B, C yield A,
		// OR, B, OR, C, which is five entries in contents.
		for(; i<items.Length-1; i++){
			GameObject go = items[i];
			AddContent(go);
			AddContent(CreateORObject());
		}
		GameObject obj = items[i];
		AddContent(obj);
	}

	GameObject CreateORObject(){
		// The label is built in code using orFont, and AddContent then parents it.
		GameObject newObj = new GameObject();							// Create the GameObject
		newObj.name = "OR";
		newObj.AddComponent<RectTransform>();							// Add the rect transform.
		newObj.AddComponent<Text>().font = orFont;								// Add Text component
		newObj.GetComponent<Text>().fontSize = 20;
		newObj.GetComponent<Text>().text = "<b>OR</b>";
		newObj.GetComponent<Text>().color = Color.black;
		newObj.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		return newObj;
	}
}
