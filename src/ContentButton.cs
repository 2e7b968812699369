/*
 * Wraps a UI Button and re-raises its clicks as OnClick, sending its GameObject and the current
 * ItemButtonType.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image), typeof(Button))]
public class ContentButton: MonoBehaviour {
	public delegate void ContentButtonDelegate (GameObject sender, ItemButtonType buttonType);

	public event ContentButtonDelegate OnClick;

	protected Image image;
	protected Button button;

	protected ItemButtonType itemButtonType;

	void Awake(){
		itemButtonType = ItemButtonType.None;
		button = GetComponent<Button>();
		image = GetComponent<Image>();
		button.targetGraphic = GetComponent<Graphic>();
		button.onClick.AddListener(OnButtonClick);
	}

	public virtual void OnButtonClick(){
		if(OnClick != null){
			OnClick(this.gameObject, itemButtonType);
		}
	}

	/// <summary>
	/// The base version only logs a warning, so itemButtonType stays None and clicks report None
	/// unless a subclass overrides this.
	/// </summary>
	public virtual void SetButton(ItemButtonType buttonType){
		Debug.LogWarning("OVERRIDE ME");
	}
}
