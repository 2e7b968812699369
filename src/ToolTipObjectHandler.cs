/*
 * Singleton that fades the tooltip in and out through its CanvasGroup alpha. Each show or hide
 * first stops any running fade, so two never run at once. With a fadeSpeed of 10, a full fade
 * takes about a tenth of a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ToolTipObjectHandler : Alriria.Core.SingletonMonoBehaviour<ToolTipObjectHandler> {

	private Coroutine animationCoroutine;
	private CanvasGroup canvas;

	private float fadeSpeed = 10.0f;

	private void Awake()
	{
		canvas = GetComponent<CanvasGroup>();
	}

	private void stop()
	{
		if(animationCoroutine != null)
			StopCoroutine(animationCoroutine);

		animationCoroutine = null;
	}

	public void show(bool animated = true)
	{
		stop();

		if(animated)
		{
			gameObject.SetActive(true);
			animationCoroutine = StartCoroutine(fadeShow());
		}
		else
		{
			canvas.alpha = 1.0f;
			gameObject.SetActive(true);
		}
		
	}
	
	
	public void hide(bool animated = true)
	{
		stop();

		if(animated)
		{
			// The object must be active for the hide coroutine to run; fadeHide deactivates it at
			// the end.
			gameObject.SetActive(true);
			animationCoroutine = StartCoroutine(fadeHide());
		}
		else
		{
			canvas.alpha = 0.0f;
			gameObject.SetActive(false);
		}
	}



	private IEnumerator fadeShow()
	{
		// Starts from zero even if a hide was only partly done.
		canvas.alpha = 0;
		while(canvas.alpha < 1.0f)
		{
			canvas.alpha += (fadeSpeed * Time.deltaTime);
			yield return new WaitForEndOfFrame();
		}
		
		canvas.alpha = 1.0f;
		
	}

	private IEnumerator fadeHide()
	{
		canvas.alpha = 1;
		while(canvas.alpha > 0.0f)
		{
			canvas.alpha -= (fadeSpeed * Time.deltaTime);
			yield return new WaitForEndOfFrame();
		}
		
		canvas.alpha = 0.0f;
		gameObject.SetActive(false);
	}
}
