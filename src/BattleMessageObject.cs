/*
 * Shows a battle message that stays fully visible for lifetime seconds, then fades its text and
 * outline over faddingTime seconds and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class BattleMessageObject : MonoBehaviour
{
    private float currentLifetime;
    private Text textObject;
    private Outline outlineObject;
    public float lifetime = 1.0f;
    public float faddingTime = 2.0f;

    void Awake()
    {
        textObject = GetComponent<Text>();
        outlineObject = GetComponent<Outline>();
        currentLifetime = 0.0f;
    }

    /// <summary>
    /// With lifetime 1 and faddingTime 2, at 2 seconds alpha is (2 - (2 - 1)) / 2 = 0.5, and the
    /// object is destroyed once the elapsed time reaches 3.
    /// </summary>
    void Update()
    {
        currentLifetime += Time.deltaTime;
        if (currentLifetime > lifetime)
        {
            float alpha = (faddingTime - (currentLifetime - lifetime)) / faddingTime;
            if (textObject != null)
            {
                textObject.color = new Color(255, 255, 255, alpha);
            }

            if (outlineObject != null)
            {
                outlineObject.effectColor = new Color(0, 0, 0, alpha);

            }

            if (currentLifetime >= (lifetime + faddingTime))
            {
                Destroy(gameObject);
            }
        }
    }

    public void SetText(string pText)
    {
        textObject.text = pText;
    }
}
