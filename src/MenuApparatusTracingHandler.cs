/*
 * Lists the apparatus items assigned in the inspector as content rows on Start and lets each row
 * open the tracing level. InitItems builds the rows through LoadItems, then clears, fills and
 * resizes the container. Get stores the row's tracing object in the data manager under
 * "lineTracedObject" before loading the tracing level. Holding a row opens one info panel.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;
using Alriria.Core.Data;

public class MenuApparatusTracingHandler : BaseMenuHandler {

	public List<ApparatusItem> Apparatus;

	// Use this for initialization
	void Start () {
		InitItems();
	}

	void InitItems(){
		GameObject[] contents = LoadItems(Apparatus);
		container.GetComponent<ContainerViewer>().ClearContent();
		container.GetComponent<ContainerViewer>().AddContent(contents);
		container.GetComponent<ContainerViewer>().UpdateContainerSize();
	}
	
	GameObject[] LoadItems (List<ApparatusItem> Apparatus){
		List<GameObject> result = new List<GameObject>();
		foreach (ApparatusItem app in Apparatus){
			// Null entries in the list are skipped, so there can be fewer rows than list entries.
			if (app!=null){
				GameObject contentobj = CreateContentObjectWithButtonHandler(contentPrefab);
				contentobj.GetComponent<ApparatusContentViewer>().SetItem(app);
				result.Add(contentobj);
			}
		}
		return result.ToArray();
	}

	protected override void HandleOnContentButtonClick (GameObject sender, ItemButtonType buttonType) {

		switch (buttonType){
			case ItemButtonType.Get :
				GameObject obj = sender.GetComponent<ApparatusContentViewer>().item.tracingObject;
				
				DataManager.defaultManager.setObject("lineTracedObject", obj);
				SingletonMonoBehaviour<SceneController>.shared().LoadLevel("TRC - 2 - Tracing");
				break;
		}
	}

	protected override void HandleOnClick (GameObject sender ,bool isSelected) {
	}

	protected override void HandleOnHold (GameObject sender) {
		// Only one info panel at a time: a hold while infoObject is set does nothing.
		if(infoObject == null) {
			infoObject = CreateInfoPanelShowBasedOnSenderPosition(contentInfoPrefab,sender);
			infoObject.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(),false);
			infoObject.GetComponent<ItemInfoPanel>().SetItem(sender.GetComponent<ApparatusContentViewer>().item);
		}
	}

}
