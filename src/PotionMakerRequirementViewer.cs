/*
 * Lists a recipe's item requirements as a grid of toggles, three per row, and tracks whether all
 * of them are met. LoadItems rebuilds the entries, selects the first and sizes the container by
 * row count. Clicking an entry forwards its item to detailHandler, and highlighting an entry
 * scrolls the container to its row. The object list is created in Awake, which must run before
 * Reset or LoadItems.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PotionMakerRequirementViewer : MonoBehaviour
{

    public GameObject requirementPrefab;

    public ItemRequirementDetailHandler detailHandler;

    private List<GameObject> requirementGameObjectList;
    private bool isAdequate;

    public bool IsAdequate
    {
        get { return isAdequate; }
    }

    public void Awake()
    {
        requirementGameObjectList = new List<GameObject>();
    }

    public void Reset()
    {
        foreach (var obj in requirementGameObjectList) Destroy(obj);
        requirementGameObjectList.Clear();
    }

    public void LoadItems(List<ItemWithAmount> items)
    {
        Reset();

        // Starts true so an empty list counts as adequate; each entry's IsAdequate is then ANDed
        // in.
        isAdequate = true;
        foreach (var item in items)
        {
            var instance = GameObject.Instantiate(requirementPrefab);
            instance.GetComponent<RectTransform>().SetParent(gameObject.GetComponent<RectTransform>(), false);
            instance.GetComponent<Toggle>().group = gameObject.GetComponent<ToggleGroup>();
            instance.GetComponent<ItemRequirementHandler>().Item = item;
            instance.GetComponent<ItemRequirementHandler>().onRequirementItemClicked += OnItemClicked;
            instance.GetComponent<ItemRequirementHandler>().onHighlight += UpdateContainerPosition;

            isAdequate = isAdequate && instance.GetComponent<ItemRequirementHandler>().IsAdequate;
            // Only the first entry created is switched on, which gives the group an initial
            // selection.
            if (requirementGameObjectList.Count == 0)
                instance.GetComponent<Toggle>().isOn = true;

            requirementGameObjectList.Add(instance);
        }

        var itemInRow = 3f;
        GetComponent<RectTransform>().sizeDelta = UpdateContainerSize(requirementGameObjectList.Count, itemInRow);
    }

    private Vector2 UpdateContainerSize(int count, float numCol)
    {
        // The division is done in floats so a partial row counts, e.g. 4 items over 3 columns give
        // ceil(1.33) = 2 rows; spacing is not added.
        int rows = Mathf.CeilToInt(count / numCol);
        float height = GetComponent<GridLayoutGroup>().cellSize.y * rows;
        return new Vector2(GetComponent<RectTransform>().sizeDelta.x, height);
    }

    void UpdateContainerPosition(ItemRequirementHandler handler)
    {
        int index = 0;
        foreach (var item in requirementGameObjectList)
        {
            if (handler.gameObject == item)
            {
                var itemInRow = 3;
                var height = GetComponent<GridLayoutGroup>().cellSize.y + GetComponent<GridLayoutGroup>().spacing.y;
                // Integer division gives the row, e.g. index 4 is row 1 and moves up by one cell
                // height plus spacing.
                GetComponent<RectTransform>().anchoredPosition = new Vector2(0, (index / itemInRow) * height);
                break;
            }
            index++;
        }
    }

    public void OnItemClicked(ItemRequirementHandler sender)
    {
        detailHandler.SetItem(sender.Item.item);
    }
}
