/*
 * Shows recipe rewards by parenting one prefab per item to fixed slots in circlePosition, with the
 * k-th item going into the k-th slot. LoadItems first destroys the previous rewards.
 */
using UnityEngine;
using System.Collections.Generic;

public class PotionMakerRewardViewer : MonoBehaviour {

    public GameObject rewardPrefab;

    private List<GameObject> rewardGameObjectList;

    /// <summary>
    /// Slot transforms, in the order the rewards fill them.
    /// </summary>
    public List<RectTransform> circlePosition;

    public void Awake()
    {
        this.rewardGameObjectList = new List<GameObject>();
    }

    public void Reset()
    {
        foreach (var obj in rewardGameObjectList)
            Destroy(obj);
        rewardGameObjectList.Clear();
    }

    public void LoadItems(List<ItemWithAmount> items)
    {
        Reset();
        var i = 0;
        foreach (var item in items)
        {
            var instance = GameObject.Instantiate(rewardPrefab);
            instance.GetComponent<RectTransform>().SetParent(circlePosition[i++], false);
            instance.GetComponent<PotionDetailHandler>().SetItem(item);
            rewardGameObjectList.Add(instance);
        }
    }
}
