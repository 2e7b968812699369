/*
 * Base list entry that turns its Toggle's value changes into OnClick and forwards clicks on a
 * lazily spawned item button as OnContentButtonClick. It raises OnContentDestroyed when destroyed.
 * Containers and subclasses listen to these events with this entry's GameObject as sender.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentViewer : TapAndHoldComponent {
	public delegate void ContentViewerSelectedDelegate (GameObject sender, bool isSelected);
	public delegate void ContentButtonDelegate (GameObject sender, ItemButtonType buttonType);
	public delegate void ContentViewerDelegate (GameObject sender);
	public event ContentViewerSelectedDelegate OnClick;
	public event ContentButtonDelegate OnContentButtonClick;
	public event ContentViewerDelegate OnContentDestroyed;
	public Text title;
	public Image image;
	public GameObject buttonPrefab;
	/// <summary>
	/// Null until ItemButton is first read; read the property before touching this field directly.
	/// </summary>
	protected GameObject itemButton;

	public GameObject ItemButton{
		get{
			if(itemButton == null){
				itemButton = GameObject.Instantiate(buttonPrefab);
				itemButton.GetComponent<RectTransform>().SetParent(this.GetComponent<RectTransform>(),false);
				itemButton.GetComponent<ContentButton>().OnClick += HandleContentButtonOnClick;
			}
			// Moved to last sibling on every read so the button draws above the entry's other
			// children.
			itemButton.GetComponent<RectTransform>().SetAsLastSibling();
			return itemButton;
		}
	}

	void HandleContentButtonOnClick (GameObject sender, ItemButtonType buttonType)
	{
		if(OnContentButtonClick != null){
			OnContentButtonClick(this.gameObject, buttonType);
		}
	}

	void Awake(){
		if(GetComponent<Toggle>() != null){
			GetComponent<Toggle>().onValueChanged.AddListener(OnButtonClick);
		}
	}
	
	protected virtual void OnButtonClick(bool value){
		if(OnClick != null){
			OnClick(this.gameObject, value);
		}
	}

	protected virtual void OnDestroy(){
		if(OnContentDestroyed != null){
			OnContentDestroyed(this.gameObject);
		}
		Destroy(this.gameObject);
	}
}
