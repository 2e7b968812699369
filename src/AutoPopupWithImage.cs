/*
 * Popup variant that also shows a sprite, filling its own referenced image and text fields.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class AutoPopupWithImage : AutoPopup
{
    public Image image;
    public TextMeshProUGUI text;


    public void Setup(Sprite sprite, string str)
    {
		text.text = str;
    	image.sprite = sprite;
	}
}
