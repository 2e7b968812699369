/*
 * Detects a long press on a UI element. After the pointer has been down for half a second it
 * raises OnHold and OnHoldWithEventData, either once or every repeatThreshold seconds until
 * release. Releasing resets both timers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TapAndHoldComponent : MonoBehaviour,
 IPointerDownHandler, IPointerUpHandler
{
	public delegate void TapAndHoldComponentDelegate (GameObject sender);
	public event TapAndHoldComponentDelegate OnHold;

	public event TapAndHoldWithEventDataDelegate OnHoldWithEventData;
	public delegate void TapAndHoldWithEventDataDelegate (GameObject sender, PointerEventData eventData);



	private float timer = 0f;
	private float repeatTimer = 0f;
	private bool isHold = false;

	public bool isOneTimeHold = true;
	public float repeatThreshold = 0.2f;

	private float holdTimeThreshold = 0.5f;

	public void OnPointerDown(PointerEventData eventData)
	{
		timer = 0f;
		repeatTimer = 0f;
		isHold = true;
	}



	void Update()
	{
		if(isHold)
		{
			timer += Time.deltaTime;

			if(timer >= holdTimeThreshold)
			{
				if(isOneTimeHold)
				{
					if(OnHold != null) OnHold(gameObject);

					// The event data is a new object for the current EventSystem, not the one from
					// pointer down.
					if(OnHoldWithEventData != null) OnHoldWithEventData(gameObject, new PointerEventData(EventSystem.current));

					isHold = false;
				}
				else
				{
					// repeatTimer only grows once the hold threshold is passed, so with the
					// defaults repeats come at about 0.7, 0.9 and 1.1 seconds.
					repeatTimer += Time.deltaTime;

					if(repeatTimer >= repeatThreshold)
					{
						if(OnHold != null) OnHold(gameObject);

						if(OnHoldWithEventData != null) OnHoldWithEventData(gameObject, new PointerEventData(EventSystem.current));

						repeatTimer = 0f;
					}
				}

			}
		}

	}



	public void OnPointerUp(PointerEventData eventData)
	{
		timer = 0f;
		repeatTimer = 0f;
		isHold = false;
	}
}
