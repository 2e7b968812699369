/*
 * Shows a ring of status icons beside an avatar's UI element. setStatistic stores the creature
 * model and calls updateStatus. updateStatus destroys every icon in statusList, clears the list
 * and calls rearrangePosition on the now-empty list. createStatus adds an icon from the prefab
 * under this RectTransform, and checkStatus keeps the same status from being added twice.
 * rearrangePosition spreads the icons along an arc of radius 105, mirrored to the left or right
 * side by isOnTheRight.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AvatarStatusController : MonoBehaviour
{
    public GameObject baseStatusObject;
    public bool isOnTheRight;

    BaseCreatureModel statistic;
    /// <summary>
    /// Holds the icon objects created by createStatus, in the order they were added, which is also
    /// their order along the arc.
    /// </summary>
    List<GameObject> statusList;
    int lastUpdate;

    void Awake()
    {
        statusList = new List<GameObject>();
        statistic = null;
    }

    void Update()
    {
        if (statistic == null)
        {
            return;
        }
    }

    public void setStatistic(BaseCreatureModel newStat)
    {
        statistic = newStat;
        updateStatus();
    }

    public void updateStatus()
    {
        foreach(GameObject status in statusList)
        {
            Destroy(status);
        }

        statusList.Clear();
        rearrangePosition();
    }

    void createStatus(CharacterStatus status)
    {
        if(checkStatus(status))
        {
            return;
        }

        GameObject statusObject = Instantiate(baseStatusObject, Vector3.zero, Quaternion.identity) as GameObject;
        // Passing false as the second argument to SetParent keeps the prefab's local layout
        // instead of its world position.
        statusObject.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(), false);
        statusObject.GetComponent<RectTransform>().localScale = Vector3.one;

        statusObject.GetComponent<AvatarStatusObject>().setStatus(status);

        statusList.Add(statusObject);
    }

    bool checkStatus(CharacterStatus newStatus)
    {
        foreach (GameObject status in statusList)
        {
            if (status.GetComponent<AvatarStatusObject>().getStatus() == newStatus)
            {
                return true;
            }
        }

        return false;
    }

    void rearrangePosition()
    {
        int count = statusList.Count;

        // The loop counter is a float so the angle maths below needs no cast, and it is cast back
        // to int to index the list.
        for (float i = 0; i < count; i++)
        {
            // The icons are centred on angle 0 and spaced 25 degrees apart. For count 3, the
            // factor (-count+1)/2f + i gives -1, 0 and 1, so the angles are -25, 0 and 25 degrees.
            float angleOffset = ((-count + 1) / 2f + i) * 25 * Mathf.Deg2Rad;

            Vector3 pos = Vector3.zero;
            // The sign flips x so that icons fan out to the right or to the left of the avatar.
            pos.x = Mathf.Cos(angleOffset) * 105 * ((isOnTheRight) ? 1 : -1);
            pos.y = Mathf.Sin(angleOffset) * 105;

            statusList[(int)i].transform.localPosition = pos;
        }
    }
}
