/*
 * Shows and grants a minigame's reward. SetReward takes the reward for the given grade from the
 * game type's reward list and displays it. It then hands the reward to the ItemSupplier component,
 * notifies quests, achievements, the GPG repository and analytics, and opens the box through its
 * animator. Touch input is disabled while the object is enabled. OnDisable re-enables touch and
 * triggers the potion-equipping tutorial.
 */
using System.Collections.Generic;
using UnityEngine;
using Alriria.Core;
using TMPro;
using System.Linq;

public class MiniGameResultBoxHandler : SingletonMonoBehaviour<MiniGameResultBoxHandler>
{
    public AudioClip openSound;
    public AudioClip closeSound;

    public TextMeshProUGUI itemText;
    public UnityEngine.UI.Image itemImage;
    public UnityEngine.UI.Image itemBG;
    
    private ItemSupplier supplier;
    /// <summary>
    /// Counts grade-0 results shown by this instance and is never reset, so it accumulates across
    /// minigames and is passed to the GPG repository.
    /// </summary>
    private int perfectAmount = 0;
    
    private GPGRepository gpgRepository = new GPGRepository();

    /// <summary>
    /// Looked up on every access rather than cached.
    /// </summary>
    protected Animator animator
    {
        get { return GetComponent<Animator>(); }
    }

    protected AudioSource audioSource
    {
        get { return GetComponent<AudioSource>(); }
    }

    private void Start()
    {
        GetComponent<AudioSource>().spatialBlend = 0;

    }

    /// <summary>
    /// The grade indexes the reward list directly and must lie within its range; grade 2, for
    /// example, takes the third reward. The supplier's item and amount are set before TakeItem is
    /// called.
    /// </summary>
    public void SetReward(MiniGameType gameType, int grade)
    {
        var rewards = GetRewardList(gameType);

        ItemWithAmount itemWithAmount = rewards[grade];

        bool isNewItem = Singleton<InventoryController>.shared().IsItemExists(itemWithAmount.item);

        string itemNameText = SmartLocalization.LanguageManager.Instance.GetTextValue(itemWithAmount.item.objectID);

        supplier = GetComponent<ItemSupplier>();

        itemText.text = itemWithAmount.qty + " " + itemNameText;
        itemImage.sprite = itemWithAmount.item.GetItemSpriteThumbnail();
        itemBG.sprite = itemWithAmount.item.GetItemBG();

        supplier.item = itemWithAmount.item;
        supplier.amount = itemWithAmount.qty;
        supplier.TakeItem(false);

        if (grade == 0)
        {
            perfectAmount++;
        }

        Singleton<QuestController>.shared().UpdateQuest(MissionType.CreatePotion, itemWithAmount.item, itemWithAmount.qty, false);

        AchievementController.TriggerMinigameReward(grade);
        AchievementController.TriggerCraftPotion(gameType);

        gpgRepository.TriggerMinigameReward(grade, perfectAmount);
        gpgRepository.TriggerCraftPotion(gameType);

        Singleton<FlurryAnalyticsController>.shared().LogPotionCrafting(itemWithAmount.item as PotionItem, itemWithAmount.qty);

        HandleOnPotionMaking(gameType, itemWithAmount.item as PotionItem, isNewItem);

        OPEN();
    }

    public void HandleOnPotionMaking(MiniGameType type, SOItem soItem, bool isNewItem)
    {
        int potionAmount = Singleton<InventoryController>.shared().GetTotalPotionFound();

        var minigame = Singleton<GameManager>.shared().GetMinigame(type);
        string category = minigame.objectID;

        string label = ((PotionItem)soItem).GetUniqueKey();

        string potionKey = category + "." + label;
    }

    /// <summary>
    /// FirstOrDefault gives null when no entry matches the game type, and reading rewards would
    /// then throw. Every type passed in therefore needs an entry.
    /// </summary>
    private List<ItemWithAmount> GetRewardList(MiniGameType gameType)
    {
        return Singleton<GameManager>.shared().GetMinigameRewards().miniGameList.Where(x => x.miniGameType == gameType).FirstOrDefault().rewards;
    }

    /// <summary>
    /// Acts only when the box is not already open, so repeated calls do not replay the sound.
    /// Without an open sound the animation still starts.
    /// </summary>
    private void OPEN()
    {
        if (!animator.GetBool("isOpen"))
        {
            animator.SetBool("isOpen", true);

            if (openSound == null)
            {
                return;
            }

            audioSource.clip = openSound;
            audioSource.Play();
        }
    }

    /// <summary>
    /// Deactivates the object even when it is already closed, which runs OnDisable.
    /// </summary>
    public void CLOSE()
    {
        if (animator.GetBool("isOpen"))
        {
            animator.SetBool("isOpen", false);

            if (closeSound != null)
            {
                audioSource.clip = closeSound;
                audioSource.Play();
            }
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Deactivates the box whenever the animator's isOpen flag is false. ATEVENT does nothing.
    /// </summary>
    public void ATSTART()
    {
        if (!animator.GetBool("isOpen"))
        {
            gameObject.SetActive(false);
        }
    }

    public void ATEVENT()
    {
    }

    /// <summary>
    /// The InputManager null checks here and in OnDisable let the box enable or disable when no
    /// input manager exists.
    /// </summary>
    public void OnEnable()
    {
        if (SingletonMonoBehaviour<InputManager>.shared() != null)
        {
            SingletonMonoBehaviour<InputManager>.shared().disableTouch();
        }
    }

    public void OnDisable()
    {
        if (SingletonMonoBehaviour<InputManager>.shared() != null)
        {
            SingletonMonoBehaviour<InputManager>.shared().enableTouch();
        }

        if (SingletonMonoBehaviour<TutorialController>.shared() != null)
        {
            SingletonMonoBehaviour<TutorialController>.shared().TriggerTutorial(TutorialType.Tutorial_PotionEquipping);
        }
    }
}
