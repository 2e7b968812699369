/*
 * Slides a text popup in through the Animator's "Slide" bool and slides it out again after a
 * three-second delay.
 */
using UnityEngine;
using TMPro;
using System.Collections;

[RequireComponent(typeof(Animator))]
public class AutoPopup : MonoBehaviour
{
	float delay = 3;


	public void SetText(string txt)
	{
		gameObject.GetComponentInChildren<TextMeshProUGUI>().text = txt;
		// Width grows 23 units per character, so a 10-character text gives a 230 by 100
		// background.
		transform.FindChild("background").GetComponent<RectTransform>().sizeDelta = new Vector2((23 * txt.Length), 100);
	}

	public void Show ()
	{
		gameObject.GetComponent<Animator>().SetBool("Slide", true);

		StartCoroutine (AutoHide ());
	}

    private IEnumerator AutoHide()
    {
		yield return new WaitForSeconds(delay);
		gameObject.GetComponent<Animator>().SetBool("Slide", false);
        yield return new WaitForSeconds(1);
    }
}
