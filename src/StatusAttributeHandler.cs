/*
 * Shows a stat's current value and, when a comparison finds a difference, an arrow and the next
 * value, coloured by whether the change is an improvement.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusAttributeHandler : MonoBehaviour {
    public Text CurrentValueText;
    public Image ToImage;
    public Text NextValueText;

    public float current;
    public float next;

    public string CurrentValue
    {
        get
        {
            return CurrentValueText.text;
        }
        set
        {
            // The assignment is skipped when the text already matches.
            if(CurrentValueText.text != value)
                CurrentValueText.text = value;
        }

    }

    public string NextValue
    {
        set
        {
            if (NextValueText.text != value)
                NextValueText.text = value;
        }
    }


    /// <summary>
    /// Bigger is better here. Current 10 against next 12 gives green, and 12 against 10 gives red.
    /// Equal values stay black.
    /// </summary>
    public void CompareValue(float lhv, float rhv)
    {
        Color txtColor = Color.black;
        if(lhv > rhv )
        {
            txtColor = Color.red;
        }
        else if(lhv < rhv)
        {
            txtColor = Color.green;
        }

        NextValueText.color = txtColor;
        // Black means no change, so the arrow and the next value appear only for a real
        // difference.
        ToImage.gameObject.SetActive(txtColor != Color.black);
        NextValueText.gameObject.SetActive(txtColor != Color.black);
    }

    /// <summary>
    /// The reverse rule, for stats where lower is better: 10 against 8 is green, and 8 against 10
    /// is red.
    /// </summary>
    public void CompareValueSmallerBetter(float lhv, float rhv)
    {
        Color txtColor = Color.black;

        if (lhv > rhv)
        {
            txtColor = Color.green;
        }
        else if (lhv < rhv)
        {
            txtColor = Color.red;
        }

        NextValueText.color = txtColor;
        ToImage.gameObject.SetActive(txtColor != Color.black);
        NextValueText.gameObject.SetActive(txtColor != Color.black);
    }
}
