/*
 * Builds a row of toggle tabs from a list of names, placing each prefab instance under this object
 * and in its ToggleGroup. A tab's OnClick is re-raised as OnTabClicked with that tab's index.
 * Reloading destroys the previous tabs first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class TabController : MonoBehaviour {


	public delegate void TabControllerDelegate(int idx);

	public event TabControllerDelegate OnTabClicked;

	public GameObject tabPrefab;
	public List<string> buttons;

	private List<GameObject> tabs = new List<GameObject>();





	private void Awake()
	{
		LoadTab(buttons);
	}

	public void ResetTabs()
	{
		// Destroy is deferred to the end of the frame, so old tabs remain briefly alongside new
		// ones.
		foreach(GameObject tabx in tabs)
		{
			Destroy(tabx);
		}		
		tabs.Clear();
	}

	public void LoadTab(List<InventoryItemType> itemCategories)
	{
		List<string> newStringCategories = new List<string>();
		foreach (InventoryItemType inventoryItemType in itemCategories)
		{
			newStringCategories.Add(inventoryItemType.ToString());
		}	
		LoadTab(newStringCategories);
	}

	public void LoadTab(List<string> buttonName)
	{
		ResetTabs();
		
		for (int i = 0 ; i < buttonName.Count ; i++) 
		{
			GameObject tab = Instantiate(tabPrefab) as GameObject;
			tab.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>() , false);	
			// Relies on TabHandler.Awake having cached the Text, which Instantiate runs for an
			// active prefab.
			tab.GetComponent<TabHandler>().SetButtonName(i , buttonName[i]);

			tab.GetComponent<Toggle>().group = GetComponent<ToggleGroup>();

			tab.GetComponentInChildren<TabHandler>().OnClick += delegate(int idx)
			{
				if(OnTabClicked != null) OnTabClicked(idx);
			};


			tabs.Add(tab);
		}
	}

	public void ToogleTab(int idx)
	{
		// Indices at or past the count are ignored; turning a tab on fires OnTabClicked through
		// its handler.
		if(idx < tabs.Count)
		{
			tabs[idx].GetComponent<Toggle>().isOn = true;
		}
	}

}
