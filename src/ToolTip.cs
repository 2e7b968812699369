/*
 * Hover tooltip for a UI element. After the pointer stays over it for one second, the tooltip
 * object is sized to the text, placed beside the element in the chosen direction and faded in
 * through ToolTipObjectHandler. Leaving or clicking hides it and restarts the timer. One tooltip
 * object, created from the prefab under the parent Canvas, is kept in a static field and reused by
 * all ToolTip instances.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class ToolTip : MonoBehaviour,
	 IPointerEnterHandler, IPointerExitHandler , IPointerClickHandler
{
	/// <summary>
	/// Shared by every ToolTip; the first one to need it creates it.
	/// </summary>
	public static GameObject toolTipObject = null;

	public GameObject toolTipPrefab;

	public string toolTipText;

	public MoveDirection direction;

	private float hoverTimer = 0f;
	private float hoverThresholdTime = 1.0f;


	private float verticalMargin = 10;
	private float horizontalMargin = 20;


	private bool isVisible = false;
	private bool isHovering = false;

    private void Awake()
    {
		// Creating the object here needs toolTipPrefab and a parent Canvas already in place.
		getToolTipObject().SetActive(false);
    }



	public void Update()
	{
		if(isHovering)
		{
			hoverTimer += Time.deltaTime;

			if(hoverTimer >= hoverThresholdTime)
			{
				SetToolTipVisibility(true);
			}
		}

	}



	public void OnPointerEnter(PointerEventData eventData)
	{
		isHovering = true;
	}


	public void OnPointerClick(PointerEventData eventData)
	{
		HideTooltip();
	}
	
	public void OnPointerExit(PointerEventData eventData)
	{
		HideTooltip();
	}


	public void HideTooltip()
	{
		isHovering = false;
		hoverTimer = 0;
		
		SetToolTipVisibility(false);
	}





	public void SetToolTipVisibility(bool isVisible)
	{
		// Without this check Update would call show every frame once the threshold is passed; the
		// flag is per instance while the object is shared.
		if(this.isVisible == isVisible) return;

		this.isVisible = isVisible;

		if(isVisible)
		{
			if(getToolTipObject() != null)
			{
				setToolTipText(toolTipText);
				getToolTipObject().GetComponent<ToolTipObjectHandler>().show();
			}
		}
		else
		{
			if(getToolTipObject() != null)
			{
				getToolTipObject().GetComponent<ToolTipObjectHandler>().hide();
			}
		}

	}

	private GameObject getToolTipObject()
	{
		if(toolTipObject == null)
		{
			var canvasTransform = GetComponentInParent<Canvas>().transform;
			toolTipObject = GameObject.Instantiate(toolTipPrefab);
			toolTipObject.transform.SetParent(canvasTransform,false);

		}


		return toolTipObject;
	}


	private void setToolTipText(string text)
	{
		var toolTip = getToolTipObject();
		Vector3 toolTipPosition = gameObject.GetComponent<RectTransform>().position;
		// The pivot sits on the side facing the element, so with Down the box hangs below the
		// point.
		toolTip.GetComponent<RectTransform>().pivot = getPivot();
		toolTip.GetComponent<RectTransform>().position = toolTipPosition;
		// A 100 x 40 element gives an offset of 30 down for Down, or 70 right for Right.
		toolTip.GetComponent<RectTransform>().anchoredPosition += getDirectionPosition();
		toolTip.GetComponent<RectTransform>().sizeDelta = calculateToolTipBoxSize(text);
		toolTip.GetComponentInChildren<TextMeshProUGUI>().text = text;
	}

	private Vector2 calculateToolTipBoxSize(string text)
	{
		float heightBuffer = 30.0f;
		float widthSmallBuffer = 12.0f;

		float heightTotalSpace = verticalMargin * 2;
		float widthTotalSpace = horizontalMargin * 2;

			int maxCharPerLine = 15;
			int textLenght = text.Length;

			float newWidth = widthSmallBuffer * maxCharPerLine;
			// Integer division runs before CeilToInt: 40 characters give 40/15 = 2 lines, a height
			// of 30*2*2 = 120 plus 20 margin, and a width of 180 plus 40.
			float newHeight = heightBuffer * Mathf.CeilToInt(textLenght / maxCharPerLine) * 2;

			// Short texts get one line sized to the text: 10 characters give 160 x 50.
			if(textLenght < maxCharPerLine)
			{
				newWidth = widthSmallBuffer * textLenght;
				newHeight = heightBuffer;
			}

			return new Vector2(newWidth + widthTotalSpace, newHeight + heightTotalSpace);
	}

	private Vector2 getPivot()
	{
		Vector2 pivot = new Vector2(0.5f , 0.5f);

		switch(direction)
		{
			case MoveDirection.Down :			pivot = new Vector2(0.5f , 1.0f); 			break;
			case MoveDirection.Up :				pivot = new Vector2(0.5f , 0.0f); 			break;
			case MoveDirection.Left :			pivot = new Vector2(1.0f , 0.5f); 			break;
			case MoveDirection.Right :			pivot = new Vector2(0.0f , 0.5f); 			break;

			default: break;
		}
		
		return pivot;

	}

	private Vector2 getDirectionPosition()
	{
		Vector2 toolTipsize = gameObject.GetComponent<RectTransform>().sizeDelta;

		float horizontalShift = (toolTipsize.x / 2) + horizontalMargin;
		float verticalShift = (toolTipsize.y / 2) + verticalMargin;

		switch(direction)
		{
			case MoveDirection.Down :			return Vector2.down * verticalShift;
			case MoveDirection.Up :				return Vector2.up * verticalShift;
			case MoveDirection.Left :			return Vector2.left * horizontalShift;
			case MoveDirection.Right :			return Vector2.right * horizontalShift;

			// With no direction the pivot stays centred, but the offset still goes left.
			default: return Vector2.left * horizontalShift;
		}
	}


}
