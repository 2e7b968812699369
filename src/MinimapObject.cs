/*
 * Gives a world object an icon on the minimap. Start creates the icon under the MinimapManager and
 * registers this object with the manager. Each frame, if the object has moved, the icon is
 * repositioned (and optionally rotated) from the manager's projection. The icon follows this
 * object's enabled state and is destroyed with it, and its optional name label stays hidden until
 * the manager shows labels.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Alriria.Core;

public class MinimapObject : MonoBehaviour
{
    public GameObject minimapIcon_prefab;
    public Sprite texture;

    public bool autoRotation;
    public Vector2 offset = Vector2.zero;
    
    /// <summary>
    /// Label text. Init trims spaces from both ends, and an empty result removes the icon's text
    /// child.
    /// </summary>
    public string text = string.Empty;
    public bool isAlwaysOnTop;

    GameObject displayObject;
    TextMeshProUGUI textObject;
    /// <summary>
    /// Last drawn world position. Drawing is skipped while the object stays there.
    /// </summary>
    Vector3 lastPos = Vector3.zero;
    void Start()
    {
        Init();
        SingletonMonoBehaviour<MinimapManager>.shared().RegisterMinimapObject(gameObject);
    }

    void Update()
    {
        DrawIcon();
    }
    
    void OnEnable()
    {
        if (displayObject != null)
        {
            displayObject.SetActive(true);
        }
    }

    void OnDisable()
    {
        if (displayObject != null)
        {
            displayObject.SetActive(false);
        }
    }

    protected virtual void Init()
    {
        // Without a prefab or a sprite, no icon is made and displayObject stays null.
        if (minimapIcon_prefab == null)
        {
            Debug.LogError("Minimap Icon is Required");
            return;
        }

        if (texture == null)
        {
            Debug.LogError("Texture is Required");
            return;
        }

        displayObject = Instantiate(minimapIcon_prefab);
        displayObject.GetComponent<Image>().sprite = texture;
        // Passing false keeps the prefab's local layout instead of preserving its world position.
        displayObject.GetComponent<RectTransform>().SetParent(SingletonMonoBehaviour<MinimapManager>.shared().GetComponent<RectTransform>(), false);

        text = text.Trim(' ');

        if (text != string.Empty)
        {
            textObject = displayObject.GetComponent<MiniMapIcon>().textObject;

            if (textObject != null)
            {
                textObject.text = text;
                // The label starts hidden. The manager turns it on through ShowNameLabel when the
                // full view opens.
                textObject.gameObject.SetActive(false);
            }
        }
        else
        {

            if (displayObject.GetComponentInChildren<TextMeshProUGUI>() != null)
                Destroy(displayObject.GetComponentInChildren<TextMeshProUGUI>().gameObject);

            textObject = null;

        }

        // SetAsLastSibling moves the icon to the end of the map's children, so it draws over icons
        // placed earlier. Objects flagged isAlwaysOnTop skip this step.
        if (!isAlwaysOnTop)
            displayObject.transform.SetAsLastSibling();
    }

    public void ShowNameLabel(bool show)
    {
        if (textObject != null)
        {
            textObject.text = text;
            textObject.gameObject.SetActive(show);
        }
    }

    protected virtual void DrawIcon()
    {
        // Icons of objects that have not moved are not recomputed.
        if (lastPos == transform.position)
            return;

        if (SingletonMonoBehaviour<MinimapManager>.shared() != null)
        {
            lastPos = transform.position;
            Vector2 position = SingletonMonoBehaviour<MinimapManager>.shared().CalculateObjectPositionOnMinimap(gameObject);
            // offset is in map pixels and is added after projection.
            displayObject.GetComponent<RectTransform>().localPosition = (position + offset);

            if (autoRotation)
            {
                float objRotate = SingletonMonoBehaviour<MinimapManager>.shared().CalculateObjectRotationOnMinimap(gameObject);
                // Rotation is set in world space around z, from the manager's heading angle.
                displayObject.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, objRotate);
            }
        }
    }

    public void OnDestroy()
    {
        Destroy(displayObject);
    }
}
