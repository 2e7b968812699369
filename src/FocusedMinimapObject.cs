/*
 * A minimap marker that can also show a second icon with its own sprite, parented under the shared
 * MinimapManager. The manager creates that icon while the target is outside radar range and
 * destroys it once the target is back in range.
 */
using UnityEngine;
using Alriria.Core;

public class FocusedMinimapObject : MinimapObject {
    public Sprite focusedTexture;

    GameObject focusedObject;

    public GameObject FocusedObject
    {
        get { return focusedObject; }
    }

    protected override void Init()
    {
        base.Init();
    }

    public void createFocusedObject()
    {
        // Only one focused icon exists at a time, and repeated calls do nothing while it is alive.
        if (!focusedObject)
        {
            if (focusedTexture == null)
            {
                Debug.LogError("Focused Texture is Required");
                return;
            }
            focusedObject = Instantiate(minimapIcon_prefab);
            focusedObject.GetComponent<UnityEngine.UI.Image>().sprite = focusedTexture;
            focusedObject.GetComponent<RectTransform>().SetParent(SingletonMonoBehaviour<MinimapManager>.shared().GetComponent<RectTransform>());
        }
    }

    public void destroyFocusedObject()
    {
        if (focusedObject)
        {
            Destroy(focusedObject);
        }
    }

    protected override void DrawIcon()
    {
        base.DrawIcon();
    }
}
