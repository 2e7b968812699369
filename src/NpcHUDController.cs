/*
 * Floating name label for an NPC. It takes its text from the parent's NpcController and turns to
 * match the main camera each frame. It shows or hides through Animator triggers when an object
 * tagged Player enters or leaves its trigger collider. The canvas starts disabled and is disabled
 * again half a second after hiding, which leaves time for the hide animation.
 */
using UnityEngine;
using System.Collections;

public class NpcHUDController : MonoBehaviour
{
	public TMPro.TextMeshProUGUI nameLabel;
	private bool isShow = false;
	public Canvas canvas;

	void Start()
	{
		// Assumes this object has a parent transform.
		if(nameLabel != null && transform.parent.GetComponent<NpcController>() != null)
		{
			nameLabel.text = transform.parent.GetComponent<NpcController>().GetNpcName();
		}
		// Overwrites any inspector reference with the Canvas on this object.
		canvas = GetComponent<Canvas>();
		if(canvas != null)
		{
			canvas.enabled = false;
		}
	}


	void UpdateCameraFacing()
	{
		if(Camera.main != null) GetComponent<RectTransform>().rotation = Camera.main.transform.rotation;
	}

	void Update()
    {
		UpdateCameraFacing();
    }

	IEnumerator hideCanvas()
	{
		yield return new WaitForSeconds(0.5f);
		if(canvas != null)
			canvas.enabled = false;
	}

	public void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.tag == "Player")
		{
			// isShow blocks repeated Show triggers while the player stays inside; without an
			// Animator the label is never shown.
			if(isShow == false && GetComponent<Animator>() != null)
			{
				if(canvas != null)
					canvas.enabled = true;
				isShow = true;
				GetComponent<Animator>().SetTrigger("Show");
			}
		}
	}

	public void OnTriggerExit(Collider other)
	{
		if(other.gameObject.tag == "Player")
		{
			if(isShow)
			{
				isShow = false;
				GetComponent<Animator>().SetTrigger("Hide");
				StartCoroutine(hideCanvas());
			}
		}
	}
}
