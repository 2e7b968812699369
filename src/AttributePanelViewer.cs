/*
 * Drives one stat row in a UI panel: an icon and short label for an AttributeType, the current
 * value text, and an arrow plus next-value text that appear only when a comparison finds the two
 * values differ. Awake applies the inspector's attributeType and hides the arrow and next value.
 * Callers then set CurrentValue and NextValue and call CompareValue or CompareValueSmallerBetter
 * to colour and rotate the arrow. Subclasses override these members to change formatting or arrow
 * behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttributePanelViewer : MonoBehaviour {
	public GameObject attributeIcon;
	public GameObject attributeText;
	public GameObject currentTextValue;

	public GameObject toImage;
	public GameObject nextTextValue;

	public AttributeType attributeType;

	protected string currValue = "0";
	protected string nextValue = "0";


	private void Awake()
	{
		SetAttribute(attributeType);

		Init();
	}
	
	public virtual void SetAttribute(AttributeType attributeType)
	{
		attributeIcon.GetComponent<AttributeIconViewer>().SetType(attributeType);

		// The default branch covers every enum value not listed, so this initial value is always
		// replaced: listed values get short labels and all others show the enum name.
		string AttributeName = "HP";
		switch (attributeType)
		{
			default://default case
				{
					AttributeName = attributeType.ToString();
				break;
				}
			case AttributeType.Experince :
			{
				AttributeName = "XP";
			break;
			}
			case AttributeType.Accuracy :
			{
				AttributeName = "ACC";
			break;
			}
			case AttributeType.Attack :
			{
				AttributeName = "DMG";
			break;
			}
			case AttributeType.Defense :
			{
				AttributeName = "DEF";
			break;
			}
			case AttributeType.Speed :
			{
				AttributeName = "SPD";
			break;
			}
				
		}
		attributeText.GetComponent<Text>().text = AttributeName;
	}

	protected virtual void Init()
	{
		toImage.SetActive(false);
		nextTextValue.SetActive(false);
	}

	public virtual string CurrentValue
	{
		set {
			currValue = value;
			// Compares before writing, so the Text is only touched when the shown string actually
			// changes.
			if(currentTextValue.GetComponent<Text>().text != currValue)
			{
				currentTextValue.GetComponent<Text>().text =  currValue;
			}
		}
		get{ return currValue; }
	}

	public virtual string NextValue
	{
		// There is no getter; the stored string only feeds the next-value Text, which stays hidden
		// until a comparison finds a difference.
		set {
			nextValue = value;
			if(nextTextValue.GetComponent<Text>().text != nextValue)
			{
				nextTextValue.GetComponent<Text>().text =  nextValue;
			}
		}
	}

	public virtual void CompareValue(float lhv , float rhv)
	{
		Color colorComparer = Color.black;
		
		float rotZ = 0;

		// Both are hidden first, so equal values leave nothing visible from an earlier comparison.
		toImage.SetActive(false);
		nextTextValue.SetActive(false);
		
		// If either value is NaN this test passes but neither branch below does, so the arrow
		// shows black with no rotation.
		if(lhv != rhv)
		{
			
			// A drop such as 10 to 8 gives a red arrow rotated 270 degrees, and a rise gives a
			// green one at 90.
			if(lhv > rhv)
			{
				colorComparer = Color.red;
				rotZ = 270;
				
			}else if(lhv < rhv)
			{
				colorComparer = Color.green;
				rotZ = 90;
				
			}
			
			
			nextTextValue.SetActive(true);
			nextTextValue.GetComponent<Text>().color = colorComparer;
			
			
			toImage.SetActive(true);
			toImage.GetComponent<RectTransform>().rotation = Quaternion.Euler( 0.0f , 0.0f , rotZ );
			toImage.GetComponent<Image>().color = colorComparer;
		
		}
	}

	public virtual void CompareValueSmallerBetter(float lhv , float rhv)
	{
		Color colorComparer = Color.black;
		
		float rotZ = 0;
		
		toImage.SetActive(false);
		nextTextValue.SetActive(false);
		
		if(lhv != rhv)
		{
			
			// Same steps as CompareValue with colours and rotations swapped, for stats where a
			// lower value is an improvement.
			if(lhv > rhv)
			{
				colorComparer = Color.green;
				rotZ = 90;
				
			}else if(lhv < rhv)
			{
				colorComparer = Color.red;
				rotZ = 270;
				
			}
			
			
			nextTextValue.SetActive(true);
			nextTextValue.GetComponent<Text>().color = colorComparer;
			
			
			toImage.SetActive(true);
			toImage.GetComponent<RectTransform>().rotation = Quaternion.Euler( 0.0f , 0.0f , rotZ );
			toImage.GetComponent<Image>().color = colorComparer;
			
		}
	}







}
