/*
 * Drives one inventory slot in the UI: it shows an item's sprite, quantity and equipped mark, and
 * forwards selection, click and drag events to delegates that its owner assigns. Awake binds the
 * slot's Toggle to OnSelected. Turning the slot on shows the item detail and plays a sound, and a
 * true value that arrives while already selected is also treated as a click. Refresh re-reads the
 * quantity from InventoryController and destroys the slot once it reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Alriria.Core;

public class InventoryItemHandler : MonoBehaviour {


	public delegate void delegateFunction(InventoryItemHandler sender);
	public delegate void delegateFunctionWithEventData(InventoryItemHandler sender, PointerEventData eventData);

	
	public GameObject itemButton;
	public delegateFunction showItemDetail;
	public delegateFunction onButtonClicked;

	public delegateFunctionWithEventData onBeginDrag;
	public delegateFunctionWithEventData onDragged;
	public delegateFunctionWithEventData onEndDrag;

	public Image itemSprite;

	public Text quantityText, equippedText;

	private SOItem item;
	private int quantity;
	private bool isEquipped = false;

	private Toggle toggle;
	private bool isSelected = false;

	public Toggle Toggle{
		get{ return toggle; }
	}

	public SOItem Item
	{
		get{ 
			return item;
		}
		set{
			item = value;
		}
	}

	public Sprite ItemSprite
	{
		set { itemSprite.sprite = value; }
	}

	public int Quantity
	{
		get { return this.quantity;}
		set 
		{
			// Text is rewritten only on change; since quantity starts at 0, assigning 0 first
			// leaves the label as it was.
			if (this.quantity != value)
			{
				this.quantity = value;
				// Two-digit format hides single items: 5 shows "05", 12 shows "12", and 1 or 0
				// shows nothing.
				quantityText.text = quantity > 1 ? quantity.ToString("00") : string.Empty;
			}
		}
	}

	public bool IsEquipped
	{
		get {return this.isEquipped;}
		set 
		{
			this.isEquipped = value;
			if (this.isEquipped) {
				equippedText.text = "E";
			} else {
				equippedText.text = string.Empty;
			}
		}
	}

	public void OnSelected(bool value)
	{
		if (value) {
			if (showItemDetail != null)
				showItemDetail (this);

			GetComponent<AudioSource>().spatialBlend = 0f;
			GetComponent<AudioSource>().Play ();

			// Compared before isSelected is updated below, so this only fires when the slot was
			// already selected.
			if (this.isSelected == value) {
				if (onButtonClicked != null)
					onButtonClicked (this);
			}
		} 

		this.isSelected = value;
	}

	void Awake()
	{
		// Runs through the setter so the equipped label starts cleared.
		this.IsEquipped = false;
		toggle = base.gameObject.GetComponent<Toggle> ();
		toggle.onValueChanged.AddListener (OnSelected);
	}

	public void OnButtonClicked()
	{
		if(onButtonClicked!=null)
			onButtonClicked (this);
		    GetComponent<AudioSource>().spatialBlend = 0f;
		    GetComponent<AudioSource>().Play ();

	}

	public void Refresh()
	{
		this.Quantity = InventoryController.shared().GetItemQty(this.item);
		// The detail view is told to clear with null before the slot object is destroyed.
		if (this.Quantity == 0)
		{
			if (showItemDetail != null) showItemDetail(null);
			GameObject.Destroy(this.gameObject);
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (this.onBeginDrag != null)
			this.onBeginDrag(this, eventData);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (this.onEndDrag != null)
			this.onEndDrag(this, eventData);
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (this.onDragged != null)
			this.onDragged(this, eventData);
	}

}
