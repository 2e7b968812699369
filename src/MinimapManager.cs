/*
 * Projects world positions onto a 2D minimap image and keeps the map centred on a follow target.
 * Corner transforms read in Awake define the world rectangle on the x/z plane.
 * CalculateObjectPositionOnMinimap turns a world point into pixels within this RectTransform, and
 * each MinimapObject uses it to place its icon. A click switches between the radar mask and the
 * full mask and reparents the map under the active one. Only the radar view scrolls with the
 * target, and it shows an edge arrow toward an out-of-range focused target.
 */
using UnityEngine;
using UnityEngine.UI;
using Alriria.Core;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class MinimapManager : SingletonMonoBehaviour<MinimapManager>, IDragHandler
{
    /// <summary>
    /// When false, Awake setup is skipped, and position and rotation queries return zero.
    /// </summary>
    public bool interactable = true;

    public Mask RadarMask;
    public Mask FullMask;
    
    public Transform TopLeftPoint;
    public Transform BottomLeftPoint;
    public Transform TopRightPoint;
    public Transform BottomRightPoint;
    public Transform FollowTarget;
    public GameObject FocusedTarget;

    public Image border;
    /// <summary>
    /// Distance, in map pixels, from the player at which the out-of-range focus arrow is placed.
    /// </summary>
    public float range;

    AudioClip click;
    bool clickSoundEnabled = true;

    /// <summary>
    /// The mask the map currently sits under. It starts as the parent Mask and flips between
    /// RadarMask and FullMask on each click.
    /// </summary>
    Mask activeMask;
    RectTransform MinimapRect;
    Vector2 topLeftPosition;
    Vector2 topRightPosition;
    Vector2 bottomLeftPosition;
    /// <summary>
    /// Angle in radians of the map's up edge (bottom-left to top-left) in world x/z, used to turn
    /// world headings into map rotations.
    /// </summary>
    float upRadian;

    List<GameObject> minimapObjectList = new List<GameObject>();

    public bool isFullMask
    {
        get { return activeMask == FullMask; }
    }

    public void ShowNameLabelMinimapObject(bool show)
    {
        foreach(GameObject minimapObj in minimapObjectList)
        {
            if(minimapObj!=null && minimapObj.GetComponent<MinimapObject>() != null)
            {
                minimapObj.GetComponent<MinimapObject>().ShowNameLabel(show);
            }
        }
    }

    public void RegisterMinimapObject(GameObject item)
    {
        if (!minimapObjectList.Contains(item))
            minimapObjectList.Add(item);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The map moves twice as far as the pointer, so a 5-pixel drag shifts it 10 pixels.
        GetComponent<RectTransform>().anchoredPosition += eventData.delta * 2;
    }

    void Awake()
    {

        // A map that is not interactable skips setup, so its corner points stay unset.
        if (!interactable)
            return;

        minimapObjectList = new List<GameObject>();
        topLeftPosition = new Vector2(TopLeftPoint.position.x, TopLeftPoint.position.z);
        topRightPosition = new Vector2(TopRightPoint.position.x, TopRightPoint.position.z);
        bottomLeftPosition = new Vector2(BottomLeftPoint.position.x, BottomLeftPoint.position.z);
        // Direction of the map's up edge. For example, an up edge along world +z gives (0,1), so
        // upRadian is π/2.
        Vector2 rade = (topLeftPosition - bottomLeftPosition).normalized;
        upRadian = Mathf.Atan2(rade.y, rade.x);
        MinimapRect = gameObject.GetComponent<RectTransform>();
        // The nearest Mask on this object or its parents becomes the starting view.
        activeMask = GetComponentInParent<Mask>();
        
        click = Resources.Load<AudioClip>("SFX/UI/mouseclick");
    }

    void Start()
    {
        // Sizes the map to its sprite's pixel size and then doubles it, so later projections use
        // the doubled width and height.
        GetComponent<Image>().SetNativeSize();
        GetComponent<RectTransform>().sizeDelta *= 2;
    }

    void LateUpdate()
    {
        if (!interactable)
            return;

        // The full view shows the whole map, so it is not scrolled to follow the target.
        if (isFullMask)
            return;
        
        UpdateMapPosition();
    }
    
  
    void UpdateMapPosition()
    {
        if (FollowTarget)
        {
            Vector2 playerPosition = CalculateObjectPositionOnMinimap(FollowTarget.gameObject);
            // Centre of the active mask, in its local pixels.
            Vector2 radarPosition = new Vector2(
                activeMask.GetComponent<RectTransform>().rect.width / 2,
                activeMask.GetComponent<RectTransform>().rect.height / 2);
            float diffx = -playerPosition.x + radarPosition.x;
            float diffy = -playerPosition.y + radarPosition.y;
            // Moves the map so the player's map point lands at the mask centre. Player at
            // (300,200) in a 200x200 mask gives (100-300, 100-200) = (-200,-100).
            MinimapRect.localPosition = new Vector3(diffx, diffy);

            if (FocusedTarget)
            {
                FocusedMinimapObject focusedMiniMapObject = FocusedTarget.GetComponent<FocusedMinimapObject>();
                Vector2 focusedPos = CalculateObjectPositionOnMinimap(FocusedTarget.gameObject);
                Vector2 playerPos = CalculateObjectPositionOnMinimap(FollowTarget.gameObject);
                Vector2 distance = focusedPos - playerPos;
                // Half the mask width is used as the radar radius.
                float radarSize = activeMask.GetComponent<RectTransform>().rect.width / 2;
                // A focused target outside the radar circle gets an edge arrow, and inside it the
                // arrow is removed.
                if (Vector2.Distance(focusedPos, playerPos) > radarSize)
                {
                    focusedMiniMapObject.createFocusedObject();
                    // The arrow's angle follows the player-to-target direction. For example, a
                    // distance of (0,50) gives 90 degrees, pointing up.
                    float angle = (Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg);
                    focusedMiniMapObject.FocusedObject.GetComponent<RectTransform>().rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                    // The arrow is placed range pixels from the player toward the target. It is
                    // parented under the manager's RectTransform, so map-local coordinates line
                    // up.
                    focusedMiniMapObject.FocusedObject.GetComponent<RectTransform>().localPosition = playerPos + (distance.normalized * range);
                }
                else
                {
                    focusedMiniMapObject.destroyFocusedObject();
                }
            }
        }
    }
    
    public void MiniMapOnClick()
    {
        
        if (!interactable)
            return;

        // Hides the current view, flips to the other mask, and reparents the map at its origin
        // under the new mask before showing it.
        activeMask.gameObject.SetActive(false);
        activeMask = activeMask == FullMask ? RadarMask : FullMask;
        activeMask.gameObject.SetActive(false);
        GetComponent<RectTransform>().localPosition = Vector2.zero;
        GetComponent<RectTransform>().SetParent(activeMask.GetComponent<RectTransform>());
        
        activeMask.gameObject.SetActive(true);
        // The border is shown only while the radar view is the active one.
        border.enabled = RadarMask.gameObject.activeSelf;

        border.gameObject.GetComponent<ToolTip>().HideTooltip();
        // Name labels are shown only in the full view.
        ShowNameLabelMinimapObject(activeMask == FullMask);
        // Recomputes the follow position at once after reparenting, without waiting for the next
        // LateUpdate.
        UpdateMapPosition();
        clickSound();

    }


    public Vector2 CalculateObjectPositionOnMinimap(GameObject pObject)
    {

        if (!interactable)
            return Vector2.zero;

        Transform trans = pObject.GetComponent<Transform>();
        Vector2 ratio = Vector2.zero;
        Vector2 MapLocation = Vector2.zero;
        Vector2 objPosition = new Vector2(trans.position.x, trans.position.z);
        // ratioX is 0 at the top-left corner and 1 at the top-right. ratioY is flipped, so 0 is
        // the bottom edge and 1 the top, to match UI y-up.
        float ratioX = getPositionRatioOnLine(topLeftPosition, topRightPosition, objPosition);
        float ratioY = 1- getPositionRatioOnLine(topLeftPosition, bottomLeftPosition, objPosition);
        ratio = new Vector2(ratioX, ratioY);
        // An object halfway across and a quarter of the way down a 1000x800 map gives (0.5*1000,
        // 0.75*800) = (500, 600).
        MapLocation = new Vector2(ratio.x *   MinimapRect.rect.width,
                                 ratio.y * MinimapRect.rect.height);

        return MapLocation;
    }

    public float CalculateObjectRotationOnMinimap(GameObject pObject)
    {

        if (!interactable)
            return 0;

        // The object's world heading on the x/z plane, in radians.
        float objAngle = Mathf.Atan2(pObject.transform.forward.z, pObject.transform.forward.x);

        // The heading's offset from the map's up angle, negated and in degrees, for a z rotation.
        // With upRadian π/2 and a heading of 0 (world +x), the result is -90.
        float yAngle = -1* (upRadian - objAngle) * Mathf.Rad2Deg;

        return yAngle;
    }

    /// <summary>
    /// Projects p onto the line from v1 to v2 and returns the fraction of the line's length: 0 at
    /// v1, 1 at v2, and outside 0 to 1 beyond the ends. For example, v1 (0,0), v2 (10,0) and p
    /// (4,3) give 4/10 = 0.4.
    /// </summary>
    public float getPositionRatioOnLine(Vector2 v1, Vector2 v2, Vector2 p)
    {
        Vector2 a = p - v1;
        Vector2 b = v2 - v1;

        return Vector2.Dot(a, b.normalized) / b.magnitude;
    }

    private void clickSound()
    {
        // The click sound is skipped when it is disabled or when no AudioController exists.
        if (!clickSoundEnabled)
            return;

        if(AudioController.shared() != null)
        {
            AudioController.shared().PlayClipAtPoint(click, Vector3.zero);
        }
    }
}
