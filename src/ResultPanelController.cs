/*
 * Result panel that shows gained experience, three currencies counting up, and reward item slots,
 * then grants those rewards when it is closed. Callers pass rewards through SetRewards, which
 * stores them and starts the displays. The experience bar's completion event sets ableToClose, and
 * only after that does OnClick notify the ResultPanelDelegate components on the delegates list,
 * grant the stored rewards, and destroy the panel if the list is empty. Touch input is disabled in
 * Start and re-enabled in OnDestroy, and music is faded down on start and back up on close.
 */
using System.Collections;
using System.Collections.Generic;
using Alriria.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResultPanelController : BaseUIMenuManager
{
    /// <summary>
    /// Adds a non-looping AudioSource on first use, so both sound methods share that one component.
    /// </summary>
    public AudioSource Audio
    {
        get
        {
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
                audioSource.loop = false;
            }
            return audioSource;
        }
    }

    /// <summary>
    /// Objects whose enabled ResultPanelDelegate components are told when the panel closes. When
    /// the list is empty, OnClick destroys the panel itself.
    /// </summary>
    public List<GameObject> delegates;
    public UILevelExperienceBarViewer expViewer;
    public GameObject itemPrefab;

    public TextMeshProUGUI graphite;
    public TextMeshProUGUI buckyball;
    public TextMeshProUGUI diamond;
    public GameObject itemContainer;
    public GameObject SubtitleText;

    public AudioClip questCompleteSound;
    public AudioClip battleWinSound;

    public GameObject rewardTitle;
    public GameObject rewardItemPanel;

    /// <summary>
    /// Stored by SetRewards and granted later by GetRewards. hasRewards stops any grant when
    /// SetRewards was never called.
    /// </summary>
    List<ItemWithAmount> rewardItems;
    Currency rewardMoney;
    int rewardExp;
    bool hasRewards = false;
    /// <summary>
    /// Limits the level-up effect to a single spawn even if the bar raises several level-up events.
    /// </summary>
    bool hasLevelUp = false;

    public string Subtitle
    {
        get { return SubtitleText.GetComponent<TextMeshProUGUI>().text; }
        set { SubtitleText.GetComponent<TextMeshProUGUI>().text = value; }
    }

    GPGRepository gpgRepository = new GPGRepository();
    /// <summary>
    /// Stays false until the experience bar finishes, and while false it blocks OnClick.
    /// </summary>
    public bool ableToClose;
    private AudioSource audioSource;

    public void PlayQuestCompleteSound()
    {
        Audio.clip = this.questCompleteSound;
        Audio.Play();
    }

    public void PlayBattleWinSound()
    {
        Audio.clip = this.battleWinSound;
        Audio.Play();
    }

    public void Awake()
    {
        // Awake runs during instantiation, so handlers attached here already catch bar events from
        // a SetRewards call made right after the panel is created.
        ableToClose = false;
        expViewer.ExpBarOnLevelUp += HandleExpBarOnLevelUp;
        expViewer.ExpBarOnCompleted += HandleExpBarOnCompleted;
    }

    public void Start()
    {
        // InputManager and UIGeneralManager are null-checked before use. Touch stays blocked until
        // OnDestroy re-enables it.
        if (SingletonMonoBehaviour<InputManager>.shared() != null)
        {
            InputManager.shared().disableTouch();
        }

        if (SingletonMonoBehaviour<UIGeneralManager>.shared() != null)
        {
            SingletonMonoBehaviour<UIGeneralManager>.shared().activeWindow = this;
        }

        // Music is lowered to 0.1 while the panel is open, and OnClick fades it back to 1.
        SingletonMonoBehaviour<AudioController>.shared().FadeVolumeTo(0.1f);
    }

    /// <summary>
    /// Fired once the bar has finished; from then on a click can close the panel.
    /// </summary>
    private void HandleExpBarOnCompleted(GameObject sender, bool isLevelUp)
    {
        ableToClose = true;
    }

    void HandleExpBarOnLevelUp(GameObject sender, bool isLevelUp)
    {
        if (!hasLevelUp)
        {
            hasLevelUp = true;

            GameObject levelUpObj = Instantiate(
                SingletonMonoBehaviour<PrefabLibrary>
                    .shared().prefabLevelUp, Vector3.zero, Quaternion.identity) as GameObject;
            // Parents the effect to the panel without keeping its world position, then centres it
            // and resets its scale so it sits in the middle of the panel.
            levelUpObj.GetComponent<RectTransform>().SetParent(gameObject.GetComponent<RectTransform>(), false);
            levelUpObj.GetComponent<RectTransform>().localPosition = Vector3.zero;
            levelUpObj.GetComponent<RectTransform>().localScale = Vector3.one;
            gpgRepository.TriggerRoubLevelUp();
        }
    }

    public void SetRewards(MobsRewards reward)
    {
        // Overload that unpacks a mob reward bundle into experience, currency and items.
        SetRewards(reward.exp, reward.currency, reward.items);
    }

    public void SetRewards(int exp, Currency prize, List<ItemWithAmount> items)
    {
        rewardItems = items;
        rewardMoney = prize;
        rewardExp = exp;
        // Rewards are only displayed here. Nothing is granted until GetRewards runs on close.
        hasRewards = true;

        SetExperienceReward(exp);
        SetCurrencyReward(prize);
        SetItemReward(items);
    }

    void SetExperienceReward(int exp)
    {
        // The bar starts from the current level and experience, before the reward is added, and
        // receives exp as the gain.
        int roubLevel = Singleton<PartyManager>.shared().GetRoubStatistic().level;
        int roubExperience = (int)Singleton<PartyManager>.shared().GetRoubStatistic().Experience;
        expViewer.SetValue(roubLevel,roubExperience,exp);
    }

    void SetCurrencyReward(Currency reward)
    {
        // The currency is recalculated before its three fields are read, and each field then
        // counts up in its own coroutine.
        reward.RecalculateCurrency();
        StartCoroutine(counter(graphite, reward.graphite));
        StartCoroutine(counter(buckyball, reward.buckyballs));
        StartCoroutine(counter(diamond, reward.diamonds));
    }

    /// <summary>
    /// Counts from 0 to value over one second of Time.time and updates once per frame. At 0.5 s a
    /// value of 200 shows 100, and the loop ends after the frame that reaches the full value.
    /// </summary>
    IEnumerator counter(TextMeshProUGUI component, int value, string prefix = "", string suffix = "")
    {
        float startTime = Time.time;
        float percentage = 0f;
        while (percentage < 1f)
        {
            percentage = Mathf.Clamp01(Time.time - startTime);
            component.text = prefix + ((int)((float)value * percentage)).ToString() + suffix;
            yield return new WaitForEndOfFrame();
        }
    }

    void SetItemReward(List<ItemWithAmount> items)
    {
        // With no items, no slots are made and the reward title and panel are left as they were.
        if (items == null || items.Count == 0)
        {
            return;
        }
        rewardTitle.SetActive(true);
        rewardItemPanel.SetActive(true);

        float height = 0;
        int constraintCount = itemContainer.GetComponent<GridLayoutGroup>().constraintCount;
        int initNumLine = 2;

        // Rows needed, with a minimum of 2. In a 4-column grid, 7 items need 2 rows and 9 items
        // need 3.
        int numLine = Mathf.Max(initNumLine,Mathf.CeilToInt((float)items.Count / (float)constraintCount));
        height = numLine * (itemContainer.GetComponent<GridLayoutGroup>().cellSize.y + itemContainer.GetComponent<GridLayoutGroup>().spacing.y);

        // One spacing is removed because the last row has none below it. For example, 3 rows of
        // 100 with spacing 10 give 330 − 10 = 320.
        height -= itemContainer.GetComponent<GridLayoutGroup>().spacing.y;

        itemContainer.GetComponent<RectTransform>().sizeDelta =
            new Vector2(itemContainer.GetComponent<RectTransform>().sizeDelta.x, height);

        for (int i = 0; i < items.Count; i++)
        {
            // A fresh slot prefab is loaded from Resources and instantiated for each item.
            GameObject itemSlot = Instantiate(Resources.Load("Prefabs/UI/Generic/SlotInventory")) as GameObject;
            itemSlot.transform.SetParent(itemContainer.transform);
            RectTransform slotRT = itemSlot.GetComponent<RectTransform>();
            slotRT.anchoredPosition = Vector3.zero;
            slotRT.localScale = Vector3.one;
            UISlotInventory uiInvSlot = itemSlot.GetComponent<UISlotInventory>();
            CreateItemButton(uiInvSlot, items[i].item, items[i].qty);
        }
    }

    /// <summary>
    /// Builds the item visual under the slot as three stacked 160x160 images: background, picture
    /// and frame. They are created in that order so that later siblings draw on top. Each starts
    /// fully transparent and turns opaque only when its sprite finishes loading asynchronously.
    /// </summary>
    void CreateItemButton(UISlotInventory uiInvSlot, SOItem soItem, int quantity)
    {
        GameObject itemObj = new GameObject(soItem.GetItemName());
        itemObj.transform.SetParent(uiInvSlot.ItemTransform);
        RectTransform itemRect = itemObj.AddComponent<RectTransform>();
        itemRect.localPosition = Vector3.zero;
        itemRect.localScale = Vector3.one;
        itemObj.AddComponent<CanvasGroup>();
        Image itemImg = itemObj.AddComponent<Image>();
        // The container image itself stays fully transparent; only its children are visible.
        itemImg.color = new Vector4(1f, 1f, 1f, 0f);

        uiInvSlot.StackedQuantity = quantity;
        uiInvSlot.TxtStackedQty.text = uiInvSlot.StackedQuantity.ToString();

        GameObject slotBackground = new GameObject("Background");
        slotBackground.layer = LayerMask.NameToLayer("UI");
        slotBackground.transform.SetParent(itemObj.transform);
        RectTransform slotBackgroundRect = slotBackground.AddComponent<RectTransform>();
        slotBackgroundRect.sizeDelta = new Vector2(160,160);
        slotBackgroundRect.localPosition = Vector3.zero;
        slotBackgroundRect.localScale = Vector3.one;
        Image bgImage = slotBackground.AddComponent<Image>();
        bgImage.color = Vector4.zero;

        StartCoroutine(soItem.LoadAsyncItemBG(delegate(Sprite bgSprite)
        {
            // The image may be destroyed before the load ends, for example if the panel closes, so
            // the callback checks it first.
            if (bgImage)
            {
                bgImage.sprite = bgSprite;
                bgImage.color = Vector4.one;
            }

        }));

        GameObject itemPic = new GameObject("ItemPic");
        itemPic.layer = LayerMask.NameToLayer("UI");
        itemPic.transform.SetParent(itemObj.transform);
        RectTransform itemPicRect = itemPic.AddComponent<RectTransform>();
        itemPicRect.sizeDelta = new Vector2(160, 160);
        itemPicRect.localPosition = Vector3.zero;
        itemPicRect.localScale = Vector3.one;
        Image itemPicImage = itemPic.AddComponent<Image>();
        itemPicImage.color = Vector4.zero;

        StartCoroutine(soItem.LoadAsyncItemSpriteFull(delegate(Sprite itemSprite)
        {
            if (itemPicImage)
            {
                itemPicImage.sprite = itemSprite;
                itemPicImage.color = Vector4.one;
            }
        }));

        GameObject slotFrame = new GameObject("Frame");
        slotFrame.layer = LayerMask.NameToLayer("UI");
        slotFrame.transform.SetParent(itemObj.transform);
        RectTransform slotFrameRect = slotFrame.AddComponent<RectTransform>();
        slotFrameRect.sizeDelta =  new Vector2(160, 160);
        slotFrameRect.localPosition = Vector3.zero;
        slotFrameRect.localScale = Vector3.one;
        Image frameImage = slotFrame.AddComponent<Image>();
        frameImage.color = Vector4.zero;

        StartCoroutine(soItem.LoadAsyncSlotFrame(delegate (Sprite frameSprite)
        {
            if (frameSprite)
            {
                frameImage.sprite = frameSprite;
                frameImage.color = Vector4.one;
            }
        }));
    }

    public void OnClick()
    {
        // Clicks are ignored until the experience bar completes.
        if (!ableToClose)
        {
            return;
        }
        SingletonMonoBehaviour<AudioController>.shared().FadeVolumeTo(1f);

        // Iterates over an array copy, so delegates can remove themselves from the list during
        // ResultPanelOnExit without breaking the loop.
        foreach (GameObject del in delegates.ToArray())
        {
            MonoBehaviour[] ms = del.GetComponents<MonoBehaviour>();
            foreach (MonoBehaviour m in ms)
            {
                // Only enabled components that implement ResultPanelDelegate are notified, and
                // each such component on an object is called.
                if (m is ResultPanelDelegate && m.enabled)
                {
                    ResultPanelDelegate c = m as ResultPanelDelegate;
                    c.ResultPanelOnExit(gameObject);
                }
            }
        }
        // Rewards are granted only on close, after the delegates have run.
        GetRewards();

        // When there are no delegates the panel destroys itself; otherwise it is not destroyed
        // here.
        if (delegates.Count <= 0)
        {
            Destroy(gameObject);
        }
    }

    public void GetRewards()
    {
        // The grant is skipped only when no rewards were set; a null item list still grants
        // currency and experience.
        if (!hasRewards)
        {
            return;
        }
        GetItem(rewardItems);
        Singleton<CurrencyController>.shared().AddMoney(rewardMoney);
        Singleton<PartyManager>.shared().AddExperience(rewardExp);
    }

    /// <summary>
    /// A null list grants nothing. Each entry is added to the inventory and reported to quests as
    /// an Obtain of that quantity.
    /// </summary>
    void GetItem(List<ItemWithAmount> itemList)
    {
        if (itemList == null)
        {
            return;
        }
        foreach (ItemWithAmount itemWithAmount in itemList)
        {
            Singleton<InventoryController>.shared().AddItem(itemWithAmount.item, itemWithAmount.qty);
            Singleton<QuestController>.shared().UpdateQuest(MissionType.Obtain,itemWithAmount.item,itemWithAmount.qty);
        }
        
    }

    public void OnDestroy()
    {
        if (SingletonMonoBehaviour<InputManager>.shared() != null)
        {
            SingletonMonoBehaviour<InputManager>.shared().enableTouch();
        }
        expViewer.ExpBarOnLevelUp -= HandleExpBarOnLevelUp;
    }

    /// <summary>
    /// Both branches call OnClick. With forceClose the call reports handled even if OnClick did
    /// nothing because the bar was unfinished. Otherwise it reports whether the panel was allowed
    /// to close.
    /// </summary>
    public override bool AndroidBackOnClick(bool forceClose = false)
    {
        base.AndroidBackOnClick(forceClose);
        if (forceClose)
        {
            OnClick();
            return true;
        }

        OnClick();

        if (!ableToClose)
        {
            return false;
        }
        return true;
    }
}
