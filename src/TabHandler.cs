/*
 * Tab button that caches its child Text and raises OnClick with its stored index whenever its
 * Toggle turns on; turning off raises nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabHandler : MonoBehaviour {

	public delegate void TabHandlerDelegate(int idx);
	
	public event TabHandlerDelegate OnClick;
	
	public int index;

	private Text buttonText;
	
	private void Awake()
	{
		buttonText = GetComponentInChildren<Text>();
		GetComponent<Toggle>().onValueChanged.AddListener(delegate(bool value){OnButtonClick(value);});

	}
	
	private void OnButtonClick(bool value)
	{
		if(value && OnClick != null) OnClick(index);
		
	}
	
	public void SetButtonName (int idx , string name)
	{
		index = idx;
		buttonText.text = name;
		
	}

}
