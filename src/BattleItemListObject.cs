/*
 * Holds the inventory item and battle manager for one potion button and sets its icon on the child
 * Transform named Image.
 */
using UnityEngine;
using Alriria.Core;
using UnityEngine.UI;

public class BattleItemListObject : MonoBehaviour {
    public InventoryItem item;
    public BattleManager battleManagerDelegate;

    Image image;
    // Use this for initialization
    void Awake () {
	
    }

    void Start()
    {

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void button_onClick()
    {
        
    }

    public void setItemImage(Sprite newImage)
    {
        transform.FindChild("Image").GetComponent<Image>().sprite = newImage;
    }
}
