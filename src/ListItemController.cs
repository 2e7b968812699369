/*
 * Fills a list by instantiating one row prefab per ItemWithAmount under the ItemContainer child
 * and stacking the rows downward. It then sets the container's height to their total and hides the
 * Scrollbar child when the rows fit.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListItemController : MonoBehaviour {

    public GameObject listItemPrefab;

    /// <summary>
    /// Each row goes at the running offset, and the offset then drops by that row's height. For
    /// example, three rows 40 high sit at 0, -40 and -80, and the container becomes 120 high. This
    /// method never re-enables the scrollbar.
    /// </summary>
    public void LoadItems(List<ItemWithAmount> itemList)
    {       
        Vector3 listItemPos = Vector3.zero;

        foreach( ItemWithAmount i in itemList)
        {
            GameObject listItemObj = (GameObject)Instantiate(listItemPrefab, listItemPos, Quaternion.identity);

            listItemObj.GetComponent<RectTransform>().SetParent(transform.FindChild("ItemContainer"), false);
            listItemObj.GetComponent<RectTransform>().localPosition = listItemPos;
            listItemObj.GetComponent<RectTransform>().localScale = Vector3.one;

            listItemPos.y -= listItemObj.GetComponent<RectTransform>().rect.height;

            listItemObj.GetComponent<ListItemObjectScript>().SetIemWithAmount(i);
        }

        Transform containerObj = transform.FindChild("ItemContainer");
        containerObj.GetComponent<RectTransform>().sizeDelta = new Vector2(0, Mathf.Abs(listItemPos.y));

        if(Mathf.Abs(listItemPos.y) < GetComponent<RectTransform>().sizeDelta.y)
        {
            transform.FindChild("Scrollbar").gameObject.SetActive(false);
        }
    }
}
