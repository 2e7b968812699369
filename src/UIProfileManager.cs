/*
 * Drives a three-tab menu: a profile page with the player creature's stats and its equipped book
 * and passive pet, an achievements grid built from a prefab, and a Chempendium panel. OnEnable
 * resets the menu to the default tab, pauses mob patrols and may start the profile tutorial.
 * ViewTab reads the toggle group, records each newly chosen tab in historyTab, hides every panel
 * and shows the chosen one. AndroidBackOnClick closes open popups first, then the tutorial, then
 * steps back through historyTab, and only then exits. The settings popup's volume controls write
 * GameManager's volume and AudioListener.volume, and the volume is saved when the popup reports
 * its destruction.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using TMPro;
using DynamicBox;
using System.Linq;
using SmartLocalization;
using Alriria.Core;

public class UIProfileManager : BaseUIMenuManager, IUIManager
{

    /// <summary>
    /// Parent of the instantiated achievement buttons; it must carry a RectTransform and a
    /// GridLayoutGroup, and ShowAchievementInfo expects every child to have a
    /// UIAchievementTapHandler.
    /// </summary>
    public Transform transAchievementPanel;

    public TextMeshProUGUI textWindowTitle;
    public RectTransform rightPanelContentRectTrans;

    public ToggleGroup itemTabToggleGroup;
    public Toggle defaultActiveToggle;
    public Toggle chempendiumToggle;
    /// <summary>
    /// Tab that ViewTab last acted on, compared against the group's active toggle so a repeated
    /// toggle event does nothing.
    /// </summary>
    private Toggle currActiveTab;

    public GameObject ChempendiumGO;
    public GameObject achievementCentralPanelGO;
    public GameObject achievementRightPanelGO;
    public GameObject profileCentralPanelGO;
    public GameObject profileRightPanelGO;
  
    public Image achievementImage;
    public TextMeshProUGUI textAchievementProgress;
    public TextMeshProUGUI textAchievementName;
    public TextMeshProUGUI textAchievementDetails;
    public Image achievementProgressBar;

    public TextMeshProUGUI textRoubLevel;
    public TextMeshProUGUI textTNL;
    public TextMeshProUGUI textHP;
    public TextMeshProUGUI textDEF;
    public TextMeshProUGUI textDMG;
    public TextMeshProUGUI textACC;
    public TextMeshProUGUI textMiscEqBuff;
    public TextMeshProUGUI textPasiveSkillDesc;
    public TextMeshProUGUI textAboutRoub;

    public Image imgEquippedBook;
    public Image imgEquippedBookBG;

    public Image imgEquippedPassivePet;
    public Image imgEquippedPassivePetBG;

    public TextMeshProUGUI textBookName;
    public TextMeshProUGUI textPassivePetName;

    public Animator bookGoldRingAndLockAnimator;
    public Animator petGoldRingAndLockAnimator;

    public Slider bgmVolSlider;
    public TextMeshProUGUI textBGMVol;
    public TapAndHoldComponent tapHoldCompBGMVolDecrease;
    public TapAndHoldComponent tapHoldCompBGMVolIncrease;
    public GameObject settingPopupWindowGO;

    public GameObject resetConfirmationWindowGO;
    public GameObject quitConfirmationWindowGO;

    public GameObject tutorialFrame;

    /// <summary>
    /// Stack of visited tabs. OnEnable seeds it with the default toggle, ViewTab pushes onto it,
    /// and AndroidBackOnClick pops from it.
    /// </summary>
    private List<Toggle> historyTab = new List<Toggle>();

    void Start()
    {
        // The hold handlers are added in Start, which runs once per object, so reopening the menu
        // through OnEnable does not attach them a second time.
        tapHoldCompBGMVolDecrease.OnHold += DecreaseBGMVol;
        tapHoldCompBGMVolIncrease.OnHold += IncreaseBGMVol;
    }

    void OnEnable()
    {
        //Set Centered Tab on Start
        currActiveTab = defaultActiveToggle;
        // currActiveTab is assigned first, so if this isOn change raises ViewTab, that call sees
        // the same tab and returns early; ViewProfile below draws the page instead.
        defaultActiveToggle.isOn = true;
        historyTab.Clear();
        // History restarts with the default tab as its only entry, so a back press with no tab
        // changes exits the menu.
        historyTab.Add(defaultActiveToggle);
        
		var openUISound = Resources.Load<AudioClip>("SFX/UI/SE66_UI_Menu&Popup_Opened");
		if (SingletonMonoBehaviour<AudioController>.shared() != null){
			SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(openUISound, Vector3.zero);
        }

        ViewProfile();

        if (SingletonMonoBehaviour<MobsManager>.shared())
            SingletonMonoBehaviour<MobsManager>.shared().PauseAllPatrol();

        // When the profile tooltip tutorial state is not yet met, the state is recorded and the
        // tutorial starts.
        if (!Singleton<EventStateController>.shared().IsTutorialStateMeet(new TutorialState(TutorialType.Tutorial_ToolTip_Profile, true)))
        {
            Singleton<EventStateController>.shared().SetTutorialState(new TutorialState(TutorialType.Tutorial_ToolTip_Profile, true), false);
            TutorialButtonOnClick();
        }

        // Registers this menu as UIGeneralManager's active window.
        if (SingletonMonoBehaviour<UIGeneralManager>.shared() != null)
            SingletonMonoBehaviour<UIGeneralManager>.shared().activeWindow = this;
    }

    /// <summary>
    /// Takes the first active toggle in the group, which is null when all toggles are off, for
    /// example after ExitProfile. The panel is chosen by the toggle's GameObject name, so a tab
    /// with any other name leaves every panel hidden and the title blank.
    /// </summary>
    public void ViewTab()
    {
        Toggle newTab = itemTabToggleGroup.ActiveToggles().FirstOrDefault();

        // If, old and new active tab is the same hold the code.
        if (currActiveTab == newTab || newTab == null) return;

        // Add new tab to history.    
        historyTab.Add(newTab);

        currActiveTab = newTab;
        
        if (currActiveTab != null)
        {
            var openUISound = Resources.Load<AudioClip>("SFX/UI/SE68_UI_Menu_ChangeTab03");
            if (SingletonMonoBehaviour<AudioController>.shared())
            {
                SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(openUISound, Vector3.zero);
            }

            // Everything is hidden first, so only the chosen tab's panels end up visible.
            DisableAllCentralAndRightPanel();
            if (currActiveTab.name == "Tab Achievement")
            {
                ViewAchievements();
            }
            if (currActiveTab.name == "Tab Chempendium")
            {
                ViewChempendium();
            }
            if (currActiveTab.name == "Tab Profile")
            {
                ViewProfile();
            }
        }
    }

    public void TutorialButtonOnClick()
    {
        // Forces the default tab on before the tutorial starts.
        defaultActiveToggle.isOn = true;
        tutorialFrame.GetComponent<TutorialMenuController>().StartTutorial();
    }

    /// <summary>
    /// Hides all panels and blanks the title; the View methods call it and then turn on their own
    /// panels.
    /// </summary>
    void DisableAllCentralAndRightPanel()
    {
        achievementCentralPanelGO.SetActive(false);
        achievementRightPanelGO.SetActive(false);
        profileCentralPanelGO.SetActive(false);
        profileRightPanelGO.SetActive(false);
        ChempendiumGO.SetActive(false);

        textWindowTitle.text = string.Empty;
    }

    /// <summary>
    /// Unlike the other two View methods, this one does not hide other panels itself; ViewTab does
    /// that before calling it.
    /// </summary>
    public void ViewChempendium()
    {
        chempendiumToggle.isOn = true;
        ChempendiumGO.SetActive(true);

        textWindowTitle.text = "Chempendium";
    }

    public void ViewAchievements()
    {
        DisableAllCentralAndRightPanel();

        achievementCentralPanelGO.SetActive(true);
        achievementRightPanelGO.SetActive(true);

        //Bandaid auto-fix, ini harusnya udah pernah gw clear pas di disable
        DepopulateAchievementList();

        // Despite the variable name, PopulateAchievements checks IsUnlocked per item, so the list
        // can contain locked achievements, which are drawn grey with a lock.
        List<AchievementItem> unlockedAchievements = Singleton<AchievementController>.shared().AllAchievements;
        PopulateAchievements<UIAchievementTapHandler>(unlockedAchievements);

        textWindowTitle.text = "Achievements";
    }

    public void ViewProfile()
    {
        DisableAllCentralAndRightPanel();

        profileCentralPanelGO.SetActive(true);
        profileRightPanelGO.SetActive(true);

        textWindowTitle.text = "Roub's Profile";

        // ForceMeshUpdate rebuilds the text layout so that preferredHeight below reflects the
        // newly assigned localized text.
        textAboutRoub.text = LanguageManager.Instance.GetTextValue("Roub.Profile");
        textAboutRoub.ForceMeshUpdate();

        int centerPanelHeigth = 965;
        int textSectionHeight = 511;
        float preferredTextAboutRoubHeight = textAboutRoub.preferredHeight;
        // The content height is the fixed 965 panel minus the 511 text section, plus the text's
        // actual height; for example, text needing 300 gives 965 - 511 + 300 = 754.
        float contentPanelHeight = centerPanelHeigth - textSectionHeight + preferredTextAboutRoubHeight;

        rightPanelContentRectTrans.sizeDelta = new Vector2(rightPanelContentRectTrans.sizeDelta.x, contentPanelHeight);
        // Scrolls the content back to its top.
        rightPanelContentRectTrans.anchoredPosition = Vector2.zero;


        PlayerCreatureModel playerCreatureModel = Singleton<PartyManager>.shared().GetRoubStatistic();

        EquipmentItem equippedBook = playerCreatureModel.Weapon;

        SOPetticleRif equippedPetticle = null;
        // Reads the seventh entry of GetEquippedPetticles2 as the passive pet; a null entry means
        // no pet, and then no skill is passed on.
        PetticleItem equippedPassivePetticle = Singleton<PetticleManager>.shared().GetEquippedPetticles2()[6];

        if (equippedPassivePetticle != null){
            equippedPetticle = equippedPassivePetticle.SOPetticleRif;
        }

        SOSkill equippedPetSkill = null;

        if (equippedPetticle != null)
        {
            equippedPetSkill = equippedPetticle.passiveSkill;
        }


        // Must run before the Mod properties are read, so they include the pet's passive skill; a
        // null skill is passed when no pet is equipped.
        playerCreatureModel.CalculateModifier(equippedPetSkill);

        int maxHpMod = playerCreatureModel.MaxHpMod;
        float defenseMod = playerCreatureModel.DefMod;
        float attackMod = playerCreatureModel.AtkMod;
        float accuracyMod = playerCreatureModel.AccMod;

        PlayerCreatureModel Model = playerCreatureModel;

        textRoubLevel.text = "Lv. <size=40><b>" + Model.level.ToString() + "</b></size>";

        // At the level cap, the experience fraction is replaced by "MAX Level".
        if (Model.level == Model.MaxLevel)
        {
            textTNL.text = "MAX Level";
        }
        else
        {
            textTNL.text = Model.experience.ToString() + "/" + Model.ToNextLevelExp.ToString() + " EXP to Level " + (Model.level + 1).ToString();
        }

        // Each stat follows the same pattern: a positive mod is green with a "+", a negative mod
        // is red with its own minus sign, and zero is plain. For example, MaxHp 120 with mod 15
        // shows "120(+15)" in green. F0 rounds, so a float mod of 0.4 still takes the green branch
        // and shows "(+0)".
        if (maxHpMod > 0)
        {
            textHP.text = "<color=#00FF00>" + Model.MaxHp.ToString("F0") + "(+" + maxHpMod.ToString("F0") + ")" + "</color>";
        }
        else if (maxHpMod < 0)
        {
            textHP.text = "<color=#FF0000>" + Model.MaxHp.ToString("F0") + "(" + maxHpMod.ToString("F0") + ")" + "</color>";

        }
        else
        {
            textHP.text = Model.MaxHp.ToString("F0");
        }

        if (defenseMod > 0)
        {
            textDEF.text = "<color=#00FF00>" + Model.Defense.ToString("F0") + "(+" + defenseMod.ToString("F0") + ")" + "</color>";
        }
        else if (defenseMod < 0)
        {
            textDEF.text = "<color=#FF0000>" + Model.Defense.ToString("F0") + "(" + defenseMod.ToString("F0") + ")" + "</color>";
        }
        else
        {
            textDEF.text = Model.Defense.ToString("F0");
        }

        if (attackMod > 0)
        {
            textDMG.text = "<color=#00FF00>" + Model.Attack.ToString("F0") + "(+" + attackMod.ToString("F0") + ")" + "</color>";
        }
        else if (attackMod < 0)
        {
            textDMG.text = "<color=#FF0000>" + Model.Attack.ToString("F0") + "(" + attackMod.ToString("F0") + ")" + "</color>";
        }
        else
        {
            textDMG.text = Model.Attack.ToString("F0");
        }

        if (accuracyMod > 0)
        {
            textACC.text = "<color=#00FF00>" + Model.Accuracy.ToString("F0") + "(+" + accuracyMod.ToString("F0") + ")" + "</color>";
        }
        else if (accuracyMod < 0)
        {
            textACC.text = "<color=#FF0000>" + Model.Accuracy.ToString("F0") + "(" + accuracyMod.ToString("F0") + ")" + "</color>";
        }
        else
        {
            textACC.text = Model.Accuracy.ToString("F0");
        }

        // Default value for equipped book
        imgEquippedBook.sprite = null;
        imgEquippedBook.color = Vector4.zero;
        imgEquippedBookBG.color = Vector4.zero;
        textBookName.text = string.Empty;
        textMiscEqBuff.text = string.Empty;

        if (equippedBook != null)
        {
            // The thumbnail loads asynchronously; the callback checks that the image object still
            // exists, and OnDisable's StopAllCoroutines ends any load still pending.
            StartCoroutine(equippedBook.LoadAsyncItemSpriteThumbnail(loadedBookSprite =>
            {
                if (imgEquippedBook)
                {
                    imgEquippedBook.sprite = loadedBookSprite;
                    imgEquippedBook.color = Vector4.one;
                    imgEquippedBookBG.color = Vector4.one;
                }
            }));

            textBookName.text = equippedBook.GetItemName();

            // Crit is read from the model after CalculateModifier, so it can include the pet's
            // contribution.
            float critMod = playerCreatureModel.CritMod;

            List<AttributeModifier> attributes = playerCreatureModel.Weapon.attribute;

            float exp = 0;
            float gold = 0;
            float bond = 0;

            // Only experience, gold and bond chance are picked from the book's attributes. A type
            // that is absent stays 0 and its line is omitted, and if a type repeats, the last
            // entry wins.
            for (int i = 0; i < attributes.Count; i++)
            {
                if (attributes[i].attribute == AttributeType.Experince)
                {
                    exp = attributes[i].value;
                }
                if (attributes[i].attribute == AttributeType.GoldIncrease)
                {
                    gold = attributes[i].value;
                }
                if (attributes[i].attribute == AttributeType.BondChance)
                {
                    bond = attributes[i].value;
                }
            }


            string crit = string.Empty;
            string xp = string.Empty;
            string glow = string.Empty;
            string bondC = string.Empty;

            textMiscEqBuff.text = string.Empty;

            // Crit is held as a fraction and scaled, so 0.05 shows "Critical chance +5%". The
            // other three are printed as stored, so 10 shows "+10%". Values approximately zero
            // produce no line.
            if (!Mathf.Approximately(critMod, 0))
            {
                string critString = critMod > 0 ? "+" + (critMod * 100).ToString() : (critMod * 100).ToString();
                crit = "Critical chance " + critString + "%\n";
            }

            if (!Mathf.Approximately(exp, 0))
            {
                string expString = exp > 0 ? "+" + exp.ToString() : exp.ToString();
                xp = "Experience gained " + expString + "%\n";
            }

            if (!Mathf.Approximately(gold, 0))
            {
                string goldString = gold > 0 ? "+" + gold.ToString() : gold.ToString();
                glow = "Gold gained " + goldString + "%\n";
            }

            if (!Mathf.Approximately(bond, 0))
            {
                string bonString = bond > 0 ? "+" + bond.ToString() : bond.ToString();
                bondC = "Bonding Chance " + bonString + "%\n";
            }

            textMiscEqBuff.text = crit + xp + glow + bondC;

            // The lock animation plays only when a book is equipped.
            bookGoldRingAndLockAnimator.Play("Locking");
        }

        // Default value for equipped petticle
        imgEquippedPassivePet.sprite = null;
        imgEquippedPassivePet.color = Vector4.zero;
        imgEquippedPassivePetBG.sprite = null;
        imgEquippedPassivePetBG.color = Vector4.zero;
        textPassivePetName.text = string.Empty;

        // "NONE" stays as the skill text when no passive pet is equipped.
        textPasiveSkillDesc.text = "NONE";

        if (equippedPetticle != null)
        {
            // The pet picture and its background load in separate coroutines, so either one may
            // appear first.
            StartCoroutine(equippedPetticle.LoadAsyncPetticleSpriteThumbnailRounded(roundedPetPic =>
            {
                if (imgEquippedBook)
                {
                    imgEquippedPassivePet.sprite = roundedPetPic;
                    imgEquippedPassivePet.color = Vector4.one;
                }
            }));

            imgEquippedPassivePetBG.sprite = null;
            imgEquippedPassivePetBG.color = Vector4.zero;

            StartCoroutine(equippedPetticle.LoadAsyncPetBGRounded(roundedPetBG =>
            {
                if (imgEquippedPassivePet)
                {
                    imgEquippedPassivePetBG.sprite = roundedPetBG;
                    imgEquippedPassivePetBG.color = Vector4.one;
                }
            }));

            // Shows the pet's name with its level on a second line.
            textPassivePetName.text = equippedPetticle.GetPetticleName() + "\nLv." + equippedPetticle.level;
            textPasiveSkillDesc.text = equippedPetticle.passiveSkill.GetSkillDescription();

            petGoldRingAndLockAnimator.Play("Locking");
        }
    }

    void OnDisable()
    {
        // Stops pending sprite loads so their callbacks do not write to a hidden menu.
        StopAllCoroutines();

        DepopulateAchievementList();

        // Resumes the patrols that OnEnable paused.
        if(SingletonMonoBehaviour<MobsManager>.shared())
            SingletonMonoBehaviour<MobsManager>.shared().ContinueAllPatrol();
    }

    /// <summary>
    /// T must be a component on the button prefab that implements IUITouchHandler; otherwise the
    /// "as" cast yields null and SetSO throws. The returned array lists the achievements'
    /// scriptable objects in input order, and ViewAchievements ignores it.
    /// </summary>
    SOAchievement[] PopulateAchievements<T>(List<AchievementItem> allAchievements) where T : MonoBehaviour
    {
        //Attempt to Resize the Panel according to the Amount of Achievements.
        RectTransform content = transAchievementPanel.GetComponent<RectTransform>();
        GridLayoutGroup grid = transAchievementPanel.GetComponent<GridLayoutGroup>();
        Rect rect = content.rect;

        int itemDivisionAmount = 4;
        int mathSizeHeight = (int)(grid.cellSize.y + grid.spacing.y);
        // Rows are ceil(count / 4), each cellSize.y + spacing.y tall (truncated to int). With a
        // cell of 200 and spacing of 20, 18 achievements need 220 * 5 = 1100; 6 achievements give
        // 440, so the 850 minimum applies.
        int dynamicPanelHeigth = mathSizeHeight * Mathf.CeilToInt((float)allAchievements.Count / (float)itemDivisionAmount);
        int minPanelHeigth = 850;
        content.sizeDelta = new Vector2(rect.width, Mathf.Max(dynamicPanelHeigth, minPanelHeigth));
        content.anchoredPosition = Vector2.zero;
        rightPanelContentRectTrans.anchoredPosition = Vector2.zero;

        SOAchievement[] allSOAchievements = new SOAchievement[allAchievements.Count];

        int unlockedAchievementTotal = 0;

        for (int i = 0; i < allAchievements.Count; i++)
        {
            GameObject achievementGObj = Instantiate(Resources.Load("Prefabs/UI/AchievementProfile/AchievementButton")) as GameObject;
            // D2 pads the index, so i = 3 gives "Achievement03".
            achievementGObj.name = "Achievement" + i.ToString("D2");
            // SetParent with one argument keeps the world transform, so the local scale is
            // adjusted to the parent's scale; the next lines put the position and scale back.
            achievementGObj.transform.SetParent(transAchievementPanel);

            RectTransform rectTransformItem = achievementGObj.GetComponent<RectTransform>();
            rectTransformItem.anchoredPosition = Vector3.zero;

            rectTransformItem.localScale = Vector3.one; // Somehow the local scale is changed if we instantiate it from prefab.

            allSOAchievements[i] = allAchievements[i].SOAchievement;

            IUITouchHandler handler = achievementGObj.GetComponent<T>() as IUITouchHandler;
            handler.SetSO(allAchievements[i].SOAchievement);
            handler.SetUIManager(this);

            // FindChild looks up children by name, so the prefab must contain AchievementName,
            // ItemPic and AchievementLock.
            TextMeshProUGUI textAchievementName = achievementGObj.transform.FindChild("AchievementName").GetComponent<TextMeshProUGUI>();
            textAchievementName.text = LanguageManager.Instance.GetTextValue(allAchievements[i].SOAchievement.objectID);

            Image imgAchievementSprite = achievementGObj.transform.FindChild("ItemPic").GetComponent<Image>();
            imgAchievementSprite.sprite = allSOAchievements[i].achievementSprite;

            Image imgAchievementLock = achievementGObj.transform.FindChild("AchievementLock").GetComponent<Image>();

            // Unlocked items hide the lock, show in full colour and are counted; locked items show
            // the lock and a grey tint.
            if (allAchievements[i].IsUnlocked)
            {
                imgAchievementLock.gameObject.SetActive(false);
                imgAchievementSprite.color = Color.white;
                unlockedAchievementTotal += 1;
            }
            else
            {
                imgAchievementLock.gameObject.SetActive(true);
                imgAchievementSprite.color = Color.gray;
            }
        }

        // For example, 7 unlocked out of 20 fills 0.35 of the bar and reads "7/20". An empty list
        // makes this 0f / 0, which is NaN.
        achievementProgressBar.fillAmount = (float)unlockedAchievementTotal / allAchievements.Count;

        textAchievementProgress.text = unlockedAchievementTotal + "/" + allAchievements.Count;

        return allSOAchievements;
    }

    /// <summary>
    /// Children are destroyed from last to first. Destroy takes effect at the end of the frame, so
    /// childCount does not drop right away.
    /// </summary>
    void DepopulateAchievementList()
    {
        for (int i = transAchievementPanel.childCount - 1; i >= 0; i--)
        {
            Destroy(transAchievementPanel.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Highlights the tapped button's gold ring, shows the normal ring on every other button, and
    /// fills the right panel. The details read as description, a blank line, then "Completed :" and
    /// the value over the target, such as 3/10.
    /// </summary>
    public void ShowAchievementInfo(SOAchievement soAchievement, UIAchievementTapHandler achivementTapHandler)
    {
        for (int i = 0; i < transAchievementPanel.childCount; i++)
        {
            UIAchievementTapHandler achievementGameObj = transAchievementPanel.GetChild(i).GetComponent<UIAchievementTapHandler>();
            achievementGameObj.goldRingNormalGO.SetActive(false);
            achievementGameObj.goldRingHighlightGO.SetActive(false);

            if (achievementGameObj == achivementTapHandler)
            {
                achievementGameObj.goldRingHighlightGO.SetActive(true);
            }
            else
            {
                achievementGameObj.goldRingNormalGO.SetActive(true);
            }
        }

        achievementImage.sprite = soAchievement.achievementSprite;
        textAchievementName.text = LanguageManager.Instance.GetTextValue(soAchievement.objectID);
        string achievemenDetails = LanguageManager.Instance.GetTextValue(soAchievement.achievementDescription);
        int achievementValue = Singleton<AchievementController>.shared().GetAchievementValue(soAchievement);
        int achievementTarget = soAchievement.achievementTarget;
        string achievementProgress = "Completed : " + "\n " + achievementValue.ToString() + "/" + achievementTarget.ToString();
        textAchievementDetails.text = achievemenDetails + "\n\n" + achievementProgress;
    }

    /// <summary>
    /// The stored volume is a 0–1 fraction and the slider uses 0–100, so 0.6 sets the slider to 60.
    /// A handler is added on each show, and HandleOnPopupDestroyed removes it again.
    /// </summary>
    public void ShowSettingsPopup()
    {
        settingPopupWindowGO.SetActive(true);

        bgmVolSlider.value = Singleton<GameManager>.shared().GameAudioVolume * 100;

        settingPopupWindowGO.GetComponentInChildren<UIPopupHandler>().OnPopupDestroyed += HandleOnPopupDestroyed;
    }

    /// <summary>
    /// Removing itself keeps a later show from adding a second save handler; the new volume is then
    /// persisted.
    /// </summary>
    void HandleOnPopupDestroyed(GameObject sender)
    {
        settingPopupWindowGO.GetComponentInChildren<UIPopupHandler>().OnPopupDestroyed -= HandleOnPopupDestroyed;
        Singleton<GameManager>.shared().SaveUtilitiesData();
    }

    void DecreaseBGMVol(GameObject sender)
    {
        ChangeBGMVolBy(-1);
    }

    void IncreaseBGMVol(GameObject sender)
    {
        ChangeBGMVolBy(1);
    }

    /// <summary>
    /// Slider 75 sets the stored volume to 0.75 and applies it globally through
    /// AudioListener.volume; the label shows the value truncated to an integer.
    /// </summary>
    public void OnChangeBGMVol(Slider bgmSlider)
    {
        int bgmValInt = (int)bgmSlider.value;
        textBGMVol.text = bgmValInt.ToString();
        Singleton<GameManager>.shared().GameAudioVolume = bgmSlider.value / 100;

        AudioListener.volume = Singleton<GameManager>.shared().GameAudioVolume;
    }

    /// <summary>
    /// Step used by the tap-and-hold buttons. Slider clamps its value to its range, so repeated
    /// holds stop at the ends, and the volume is rederived from the clamped value.
    /// </summary>
    public void ChangeBGMVolBy(int change)
    {
        bgmVolSlider.value += change;
        Singleton<GameManager>.shared().GameAudioVolume = bgmVolSlider.value / 100;

        AudioListener.volume = Singleton<GameManager>.shared().GameAudioVolume;
    }

    public void ShowResetDataConfirmation(bool showConfirmation)
    {
        resetConfirmationWindowGO.SetActive(showConfirmation);
    }

    public void ShowQuitGameConfirmation(bool showConfirmation)
    {
        quitConfirmationWindowGO.SetActive(showConfirmation);
    }

    /// <summary>
    /// Clears saved data, then leaves through the same path as quitting to the main menu.
    /// </summary>
    public void ResetDataAndGoToMainMenu()
    {
        GameHelper.ResetData();
        GoBackToMainMenu();
    }

    public void GoBackToMainMenu()
    {
        // Pending coroutines are stopped before the scene load.
        StopAllCoroutines();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Scene.Mainmenu");
    }

    /// <summary>
    /// With every toggle off, the next ViewTab sees no active toggle and returns. Deactivating the
    /// parent also disables this object, which runs OnDisable.
    /// </summary>
    public void ExitProfile(bool withAudio = false)
    {
		if(withAudio && SingletonMonoBehaviour<AudioController>.shared() != null)
		{
			var closeUISound = Resources.Load<AudioClip>("SFX/UI/SE67_UI_Menu&Popup_Close");
			SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(closeUISound, Vector3.zero);
		}
        itemTabToggleGroup.SetAllTogglesOff();
        transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns true when the whole menu closed and false when only an inner layer closed. Layers
    /// are checked in this order: forced close, reset confirmation, quit confirmation, settings
    /// popup, tutorial, tab history.
    /// </summary>
    public override bool AndroidBackOnClick(bool forceClose = false)
    {
        base.AndroidBackOnClick(forceClose);

        if (forceClose)
        {
            ExitProfile(true);
            return true;
        }

        if (resetConfirmationWindowGO != null && resetConfirmationWindowGO.activeSelf)
        {
            resetConfirmationWindowGO.SetActive(false);
            return false;
        }

        if (quitConfirmationWindowGO != null && quitConfirmationWindowGO.activeSelf)
        {
            quitConfirmationWindowGO.SetActive(false);
            return false;
        }

        if (settingPopupWindowGO != null && settingPopupWindowGO.activeSelf)
        {
            // The save handler is removed here, so closing the popup by the back button does not
            // reach SaveUtilitiesData through HandleOnPopupDestroyed.
            settingPopupWindowGO.GetComponentInChildren<UIPopupHandler>().OnPopupDestroyed -= HandleOnPopupDestroyed;
            settingPopupWindowGO.SetActive(false);
            return false;
        }

        if (tutorialFrame.GetComponent<TutorialMenuController>().IsOnTutorial())
        {
            tutorialFrame.GetComponent<TutorialMenuController>().EndTutorial();
            return false;
        }

        // Tab history
        if (historyTab.Count > 1)
        {
            // The current tab is dropped and the previous one turned on. When the toggles raise
            // ViewTab, it pushes that tab again, and the second RemoveAt removes the duplicate.
            // For example, [Profile, Achievement, Chempendium] becomes [Profile, Achievement],
            // then [Profile, Achievement, Achievement], and finally [Profile, Achievement].
            historyTab.RemoveAt(historyTab.Count - 1);
            historyTab[historyTab.Count - 1].isOn = true;
            historyTab.RemoveAt(historyTab.Count - 1);

            return false;
        }

        // With only the starting tab left in history, the menu closes with the closing sound.
        ExitProfile(true);
        return true;
    }
}
