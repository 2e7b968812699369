/*
 * Builds each HUD window the way the world scene lays it out, then drives the inventory, shop,
 * potion maker, recipe purchase and apparatus tracer through taps, drags, button callbacks and
 * scene loads. Window and Fill make the shared skeleton: reflection gives every unset public
 * GameObject or Component field a child object. InventoryWindow and PotionMakerWindow add the
 * parts specific to those managers, and Slots reads back the item objects under a manager's
 * transInventorySlots grid. Touch and Drag feed fingers in through InputManager. A static log hook
 * gathers the exceptions the engine logs; the constructor clears them and Dispose fails the test
 * when any were caught.
 */
using System.Linq;
using System.Reflection;
using Alriria.ChemQuest.Minigame;
using Alriria.Core;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The inventory, the shop, the potion maker and the apparatus tracer, opened through the HUD's
/// UIGeneralManager in a scene built as the game's world scene holds them.
/// </summary>
public class ShopTests : System.IDisposable
{
    /// <summary>
    /// Static because the log hook is added once, in the static constructor; the instance
    /// constructor clears it so each test sees only its own exceptions.
    /// </summary>
    static readonly System.Collections.Generic.List<string> exceptions = new System.Collections.Generic.List<string>();

    static ShopTests()
    {
        Application.logMessageReceived += (text, trace, type) =>
        {
            // Only LogType.Exception is kept, so errors and warnings that scripts log do not fail
            // a test.
            if (type == LogType.Exception) exceptions.Add(text + "\n" + trace);
        };
    }

    public ShopTests()
    {
        exceptions.Clear();
    }

    /// <summary>No script of the scene threw while the test ran (the engine only logs it).</summary>
    public void Dispose()
    {
        // The joined traces become the failure message, so the script that threw can be read from
        // the test output.
        Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
    }

    static T Item<T>(string id) where T : SOItem
    {
        // T must match the asset's class; Resources.Load<T> returns null when the asset at that
        // path is of another type.
        return Resources.Load<T>("GameAsset/ItemList/" + id);
    }

    static PotionItem HpPotion { get { return Item<PotionItem>("Item.Potion.Health.S"); } }
    static EquipmentItem Book { get { return Item<EquipmentItem>("Item.Book.Basics"); } }

    static InventoryController Inventory { get { return InventoryController.shared(); } }

    static SOQuest Quest(string id)
    {
        return Resources.Load<SOQuest>("GameAsset/QuestList/" + id);
    }

    static int Mission(string quest, int index)
    {
        // The progress count of one mission, chosen by its index in the quest's questMission list.
        return QuestController.shared().GetQuestItem(Quest(quest)).GetAmount(Quest(quest).questMission[index]);
    }

    static PlayerCreatureModel Roub { get { return PartyManager.shared().GetRoubStatistic(); } }

    /// <summary>
    /// A window as the scene holds it: an inactive panel under the HUD with the manager inside;
    /// every unset inspector reference gets a child object of its own (GameObjects inactive).
    /// </summary>
    static T Window<T>(UIGeneralManager hud, out GameObject window) where T : Component
    {
        // The window starts inactive, so the manager added under it does not wake until the HUD
        // opens the window.
        window = new GameObject(typeof(T).Name + "Window", typeof(RectTransform));
        window.SetActive(false);
        window.transform.SetParent(hud.transform, false);
        var go = new GameObject(typeof(T).Name, typeof(RectTransform));
        go.transform.SetParent(window.transform, false);
        var view = new GameObject("Scroll View", typeof(RectTransform), typeof(ScrollRect));
        view.transform.SetParent(go.transform, false);
        var slots = new GameObject("Slots", typeof(RectTransform), typeof(GridLayoutGroup));
        slots.transform.SetParent(view.transform, false);
        var manager = go.AddComponent<T>();
        // transInventorySlots points at the grid object whose children Slots reads. It is set
        // before Fill, so Fill sees it assigned and leaves it alone. Fill then gives tutorialFrame
        // an inactive child, which gets a TutorialMenuController; the cast throws if that field is
        // not a GameObject.
        typeof(T).GetField("transInventorySlots").SetValue(manager, slots.transform);
        Fill(manager);
        ((GameObject)typeof(T).GetField("tutorialFrame").GetValue(manager)).AddComponent<TutorialMenuController>();
        return manager;
    }

    static void Fill(Component c)
    {
        // Only public instance fields are seen, so non-public references stay unset.
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var t = f.FieldType;
            // Skips fields that are neither GameObject nor Component, abstract types AddComponent
            // cannot create, and fields already set; the cast to UnityEngine.Object makes the null
            // check use Unity's comparison, so a destroyed reference counts as unset.
            if ((t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) || t.IsAbstract || (Object)f.GetValue(c) != null) continue;
            var go = Child(c.transform, f.Name);
            if (t == typeof(GameObject))
            {
                // GameObject fields get inactive children, so the asserts on activeSelf start from
                // false.
                go.SetActive(false);
                f.SetValue(c, go);
            }
            else
            {
                // A Transform-typed field takes the child's existing RectTransform, since a second
                // Transform cannot be added; any other type, say Button, gets a new component of
                // exactly that type.
                f.SetValue(c, typeof(Transform).IsAssignableFrom(t) ? go.transform : go.AddComponent(t));
            }
        }
    }

    static GameObject Child(Transform parent, string name)
    {
        // Created with a RectTransform for UI layout; SetParent with false keeps local values
        // instead of the world position.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>An equipped slot: Item holder, remove button, name label, gold ring and lock.</summary>
    static T EquippedSlot<T>(UIInventoryManager inv, string name) where T : Component
    {
        var go = Child(inv.transform, name);
        go.AddComponent<Image>();
        // Ring finds GoldRing by name, so these child names must stay as written.
        foreach (var part in new[] { "Item", "ButtonRemove", "PotName", "GoldRing", "Lock" }) Child(go.transform, part);
        var slot = go.AddComponent<T>();
        // inventoryMgr is set first so Fill does not give the slot a separate, empty manager of
        // its own.
        typeof(T).GetField("inventoryMgr").SetValue(slot, inv);
        Fill(slot);
        return slot;
    }

    /// <summary>
    /// Tests find tabs by these names, and the first one, Tab Potions, becomes the default toggle.
    /// </summary>
    static readonly string[] tabs = { "Tab Potions", "Tab Books", "Tab Orbs", "Tab Cards", "Tab Ingredients", "Tab Apparatus" };

    static UIInventoryManager InventoryWindow(UIGeneralManager hud)
    {
        GameObject window;
        var inv = Window<UIInventoryManager>(hud, out window);
        hud.winInventory = window;
        Child(window.transform, "DraggedItem");
        foreach (var tab in tabs)
        {
            var toggle = Child(inv.itemTabToggleGroup.transform, tab).AddComponent<Toggle>();
            toggle.group = inv.itemTabToggleGroup;
            // The listener runs on every change, so one switch calls ViewTab for the old tab
            // turning off and again for the new one turning on.
            toggle.onValueChanged.AddListener(on => inv.ViewTab());
        }
        // includeInactive is needed because the whole window is still inactive.
        inv.defaultActiveToggle = inv.itemTabToggleGroup.GetComponentsInChildren<Toggle>(true)[0];
        inv.btnPotionUseGO.AddComponent<UIPotionIndexCacher>();
        inv.sellQtySlider.onValueChanged.AddListener(v => inv.OnChangeSellQuantity(inv.sellQtySlider));
        // Five potion slots, indexed 0 to 4 like the Roub.Potions entries the tests check, and a
        // single book slot.
        inv.uiPotSlotEquipped = Enumerable.Range(0, 5).Select(i =>
        {
            var slot = EquippedSlot<UIPotionSlotEquipped>(inv, "PotionSlot" + i);
            slot.slotIndex = i;
            return slot;
        }).ToArray();
        inv.uiWeapSlotEquipped = new[] { EquippedSlot<UIBookSlotEquipped>(inv, "BookSlot") };
        return inv;
    }

    static GameObject[] Slots(Component manager)
    {
        var slots = (Transform)manager.GetType().GetField("transInventorySlots").GetValue(manager);
        // Each grid child is a UISlotInventory whose item object Tap and Drag act on; the order
        // follows the children, so [0] is the first listed item.
        return slots.Cast<Transform>().Select(t => t.GetComponent<UISlotInventory>().item).ToArray();
    }

    static void Tap(GameObject item)
    {
        // Runs the Button's listeners directly, without the event system.
        item.GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void TheInventoryOpensOnItsPotionsAndBrowsesItsTabs()
    {
        var hud = World.Hud();
        var inv = InventoryWindow(hud);
        Inventory.AddItem(HpPotion, 3);
        Inventory.AddItem(Book, 1);
        Inventory.AddItem(Item<IngredientItem>("Item.Ingredient.Herb"), 4);
        Inventory.AddItem(Item<OrbItem>("Item.Orb.Na"), 2);
        Inventory.AddItem(Item<CardItem>("Item.Card.NaCl"), 1);

        // The HUD button path: PopWindowInventory opens the window through UIGeneralManager.
        new GameObject("HUD Button").AddComponent<UIWindowCaller>().PopWindowInventory();
        World.Run(0.1f);

        Assert.Equal(UIMenuWindowType.Inventory, hud.activeWindowType);
        Assert.Same(inv, hud.activeWindow);
        Assert.True(inv.potionCentralPanelGO.activeSelf);
        // Five kinds are held but only the potion is listed, so the tab filters by item type.
        var potion = Assert.Single(Slots(inv));
        Assert.Equal("HP Potion S", potion.name);
        // The stack count label sits on the UISlotInventory two levels above the item object.
        Assert.Equal("3", potion.transform.parent.parent.GetComponent<UISlotInventory>().TxtStackedQty.text);

        inv.itemTabToggleGroup.transform.Find("Tab Books").GetComponent<Toggle>().isOn = true;
        World.Run(0.1f);
        Assert.True(inv.weapCentralPanelGO.activeSelf);
        Assert.False(inv.potionCentralPanelGO.activeSelf);
        Tap(Assert.Single(Slots(inv)));
        Assert.Equal("Book of Basics", inv.textItemName.text);
        Assert.Equal("Book", inv.itemTypeHeaderText.text);
        Assert.True(inv.btnSellGO.activeSelf);

        inv.itemTabToggleGroup.transform.Find("Tab Ingredients").GetComponent<Toggle>().isOn = true;
        World.Run(0.1f);
        Tap(Assert.Single(Slots(inv)));
        Assert.Equal("Ingredient", inv.itemTypeHeaderText.text);
        Assert.Equal("Herb", inv.txtDisplayedIngredientName.text);

        // Back walks the tab history before it closes the window.
        Assert.False(inv.AndroidBackOnClick());
        World.Run(0.1f);
        Assert.True(inv.weapCentralPanelGO.activeSelf);
        // A Back that only steps to an earlier tab returns false: Ingredients went back to Books,
        // and now Books goes to Potions before the third Back closes the window.
        Assert.False(inv.AndroidBackOnClick());
        Assert.True(inv.potionCentralPanelGO.activeSelf);
        Assert.True(inv.AndroidBackOnClick());
        Assert.False(hud.winInventory.activeSelf);
    }

    /// <summary>
    /// A finger on the screen as the InputManager reports it: the stand-in's Input has no touch
    /// screen, so the touches are set on the manager, which stops reading the device meanwhile.
    /// </summary>
    static void Touch(params TouchInput[] touches)
    {
        var input = InputManager.shared();
        // Passing no touches turns device reading back on, which Drag does on release.
        if (touches.Length > 0) input.disableTouch(); else input.enableTouch();
        // Set through reflection, so renaming Touches breaks only when the test runs.
        typeof(InputManager).GetProperty("Touches").SetValue(input, touches);
    }

    /// <summary>
    /// Holds the item for more than a second, then releases it over the target: the event system
    /// sends OnDrop to the target and OnEndDrag to the item the drag began on.
    /// </summary>
    static void Drag(GameObject item, IDropHandler target)
    {
        // Began, then 0.05 s later the finger is reported Stationary and held for 1.2 s, past the
        // one-second hold.
        Touch(new TouchInput(0, item.transform.position, TouchPhase.Began));
        World.Run(0.05f);
        Touch(new TouchInput(0, item.transform.position, TouchPhase.Stationary));
        World.Run(1.2f);
        var data = new PointerEventData(EventSystem.current);
        target.OnDrop(data);
        // The drop reaches the target before the item's end-drag; the potion test expects
        // itemBeingDragged to be null after this pair.
        item.GetComponent<IEndDragHandler>().OnEndDrag(data);
        // Clearing the touches before the last run lets the manager read the device again during
        // the next frame.
        Touch();
        World.Run(0.1f);
    }

    static UIInventoryManager OpenInventory(UIGeneralManager hud)
    {
        var inv = InventoryWindow(hud);
        hud.ShowInventoryWindow(true);
        World.Run(0.1f);
        return inv;
    }

    [Fact]
    public void APotionAndABookAreEquippedByDraggingThemOntoTheirSlots()
    {
        var hud = World.Hud();
        Inventory.AddItem(HpPotion, 3);
        Inventory.AddItem(Book, 1);
        var inv = OpenInventory(hud);

        var potionSlot = inv.uiPotSlotEquipped[2];
        // Dropping one of three potions on slot 2 moves a single one: 1 equipped, 2 left in stock
        // and on the stack label.
        Drag(Assert.Single(Slots(inv)), potionSlot);
        Assert.Same(HpPotion, Roub.Potions[2].SOItem);
        Assert.Equal(1, Roub.Potions[2].quantity);
        Assert.Equal(2, Inventory.GetItemQty(HpPotion));
        Assert.Equal(2, Slots(inv)[0].GetComponentInParent<UISlotInventory>().StackedQuantity);
        Assert.Equal("HP Potion S", potionSlot.item.name);
        Assert.Equal("HP Potion S", potionSlot.txtPotName.text);
        Assert.Null(UIPotionDragHandler.itemBeingDragged);

        // A slot that holds a potion refuses a second one, and the potion goes back to its stack.
        Drag(Slots(inv)[0], potionSlot);
        // After the refused drop, slot 3 stays empty too, so the potion is not moved to a
        // neighbouring slot.
        Assert.Equal(2, Slots(inv)[0].GetComponentInParent<UISlotInventory>().StackedQuantity);
        Assert.Equal(2, Inventory.GetItemQty(HpPotion));
        Assert.Null(Roub.Potions[3]);

        inv.itemTabToggleGroup.transform.Find("Tab Books").GetComponent<Toggle>().isOn = true;
        World.Run(0.1f);
        Drag(Assert.Single(Slots(inv)), inv.uiWeapSlotEquipped[0]);
        Assert.Same(Book, Roub.Weapon);
        Assert.Equal(0, Inventory.GetItemQty(Book));
        Assert.Equal("Book of Basics", inv.uiWeapSlotEquipped[0].txtBookName.text);
        // Once the book is equipped, its effect shows in the Roub stats text.
        Assert.Equal("Experience gained +10%\n", inv.textRoubMiscStats.text);

        // Removing the book gives it back to the inventory.
        inv.uiWeapSlotEquipped[0].RemoveItem();
        Assert.Null(Roub.Weapon);
        Assert.Equal(1, Inventory.GetItemQty(Book));
        Assert.Equal(1, Slots(inv)[0].GetComponentInParent<UISlotInventory>().StackedQuantity);
    }

    [Fact]
    public void AnEquippedHpPotionIsDrunkOutsideBattleAndItsSlotRefilledFromTheStack()
    {
        var hud = World.Hud();
        var defPotion = Item<PotionItem>("Item.Potion.Defense.S");
        Inventory.AddItem(HpPotion, 2);
        Inventory.AddItem(defPotion, 1);
        // Slot 0 holds an HP potion and slot 1 a defense potion, with Hp at 100 before drinking.
        Roub.SetPotionAtIndex(0, Inventory.GetItem(HpPotion));
        Roub.SetPotionAtIndex(1, Inventory.GetItem(defPotion));
        Roub.Hp = 100;
        var inv = OpenInventory(hud);

        // Only a potion whose first attribute is HP can be drunk here.
        Tap(inv.uiPotSlotEquipped[1].item);
        // The defense potion gives no use button; the HP potion does.
        Assert.False(inv.btnPotionUseGO.activeSelf);
        Tap(inv.uiPotSlotEquipped[0].item);
        Assert.True(inv.btnPotionUseGO.activeSelf);

        inv.UsePotion();
        // Drinking raises Hp from 100 to 130 and refills slot 0 from the stock, so the slot still
        // holds 1 while the inventory drops to 0.
        Assert.Equal(130, Roub.Hp);
        // Assert.False on a Unity object passes when it is null or destroyed, through the object's
        // bool conversion.
        Assert.False(inv.uiPotSlotEquipped[0].item);
        Assert.False(inv.btnPotionUseGO.activeSelf);
        Assert.Same(HpPotion, Roub.Potions[0].SOItem);
        Assert.Equal(1, Roub.Potions[0].quantity);
        Assert.Equal(0, Inventory.GetItemQty(HpPotion));
    }

    [Fact]
    public void SellingWaitsForThePotionTutorialRefusesTheEquippedBookAndPaysTheSellPrice()
    {
        var hud = World.Hud();
        // Q07's first mission counts potions sold, 2 below.
        QuestController.shared().AddQuest(Quest("Quest.Campungku.Q07"));
        Inventory.AddItem(HpPotion, 3);
        Inventory.AddItem(Book, 1);
        var inv = OpenInventory(hud);
        Tap(Slots(inv)[0]);
        Assert.True(inv.btnSellGO.activeSelf);

        inv.ShowSellConfirmationWindow();
        // Until the potion-equipping tutorial is done, selling shows the prohibit panel and no
        // confirmation.
        Assert.True(inv.sellProhibitGO.activeSelf);
        Assert.False(inv.sellConfirmationWindowGO.activeSelf);

        EventStateController.shared().SetTutorialState(new TutorialState(TutorialType.Tutorial_PotionEquipping, true));
        inv.ShowSellConfirmationWindow();
        Assert.True(inv.sellConfirmationWindowGO.activeSelf);
        // Asking for 5 clamps to the 3 held; one less gives 2 to sell, priced 4 graphite, which is
        // then paid.
        inv.ChangeSellQuantityBy(5);
        Assert.Equal("3", inv.textQuantityToSell.text);
        inv.ChangeSellQuantityBy(-1);
        Assert.Equal("4", inv.textSellConfPriceGraphite.text);
        inv.ConfirmSell();
        Assert.False(inv.sellConfirmationWindowGO.activeSelf);
        Assert.Equal(1, Inventory.GetItemQty(HpPotion));
        Assert.Equal(2, Mission("Quest.Campungku.Q07", 0));
        Assert.Equal(4, CurrencyController.shared().PlayerCurrency.graphite);
        // The graphite label pads to two digits, so 4 reads 04.
        Assert.Equal("04", inv.playerCurrencyGraphite.text);
        Assert.Equal("1", Slots(inv)[0].GetComponentInParent<UISlotInventory>().TxtStackedQty.text);

        inv.itemTabToggleGroup.transform.Find("Tab Books").GetComponent<Toggle>().isOn = true;
        World.Run(0.1f);
        Tap(Slots(inv)[0]);
        // Once dragged onto the book slot, the book cannot be sold: the equipped-item panel shows
        // and the weapon stays.
        Drag(Slots(inv)[0], inv.uiWeapSlotEquipped[0]);
        inv.ShowSellConfirmationWindow();
        Assert.True(inv.sellProhibit_equippedGO.activeSelf);
        Assert.False(inv.sellConfirmationWindowGO.activeSelf);
        Assert.Same(Book, Roub.Weapon);
    }

    [Fact]
    public void TheShopSellsWhatStackRoomAndMoneyAllowAndRefusesWhenMoneyIsShort()
    {
        var hud = World.Hud();
        GameObject window;
        var shop = Window<UIShopManager>(hud, out window);
        hud.winShop = window;
        // ShowBuyConfirmationWindow switches this Button's interactable, and Fill adds no Button
        // to a GameObject field.
        shop.buyConfirmationButtonGO.AddComponent<Button>();
        shop.buyQtySlider.onValueChanged.AddListener(v => shop.OnChangeBoughtQuantity(shop.buyQtySlider));
        QuestController.shared().AddQuest(Quest("Quest.Campungku.Q05"));
        // 8 potions held and 30 money: a stack limit of 10 leaves room for 2, and at 20 each the
        // money buys 1.
        Inventory.AddItem(HpPotion, 8);
        CurrencyController.shared().AddMoney(30, 0, 0);
        var keeper = new GameObject("Shopkeeper").AddComponent<ShopSupplier>();
        keeper.ShopItemList = Resources.Load<SOShopItems>("GameAsset/ShopList/Shop.Campungku");
        keeper.OpenBuyShop();
        World.Run(0.1f);
        Assert.Equal(UIMenuWindowType.Shop, hud.activeWindowType);
        var wares = Slots(shop);
        Assert.Equal(new[] { "HP Potion S", "Book of Basics" }, wares.Select(w => w.name));

        Tap(wares[1]);
        shop.ShowBuyConfirmationWindow();
        Assert.Equal("0", shop.textQuantityToBuy.text);
        // Nothing of the book can be bought here, so its window opens at 0 with confirm disabled.
        Assert.False(shop.buyConfirmationButtonGO.GetComponent<Button>().interactable);

        Tap(wares[0]);
        Assert.True(shop.btnBuyGO.activeSelf);
        Assert.Equal("HP Potion S\n<size=24>Acquired : 8</size>", shop.textItemName.text);
        shop.ShowBuyConfirmationWindow();
        // Asking for 5 clamps to the largest allowed quantity: 1 with 30 money.
        shop.ChangeBuyQuantityBy(5);
        Assert.Equal("1", shop.textQuantityToBuy.text);
        CurrencyController.shared().AddMoney(70, 0, 0);
        // With 100 money the window is shown again to recompute; stack room now limits the buy to
        // 2, priced 40.
        shop.ShowBuyConfirmationWindow();
        shop.ChangeBuyQuantityBy(5);
        Assert.Equal("2", shop.textQuantityToBuy.text);
        Assert.Equal("40", shop.textBuyConfPriceGraphite.text);
        Assert.True(shop.buyConfirmationButtonGO.GetComponent<Button>().interactable);

        shop.ConfirmBuy();
        Assert.False(shop.buyConfirmationWindowGO.activeSelf);
        Assert.Equal(10, Inventory.GetItemQty(HpPotion));
        Assert.Equal(2, Mission("Quest.Campungku.Q05", 0));
        // 100 minus 40 leaves 60; the label shows two digits without padding.
        Assert.Equal(60, CurrencyController.shared().PlayerCurrency.Aggregate);
        Assert.Equal("60", shop.playerCurrencyGraphite.text);
        Assert.Equal("HP Potion S\n<size=24>Acquired : 10</size>", shop.textItemName.text);

        Assert.True(shop.AndroidBackOnClick());
        Assert.False(window.activeSelf);
    }

    /// <summary>An item display: background, picture, frame and name.</summary>
    static GameObject Display(GameObject go)
    {
        // Display gives each item view the named children the tests and the potion maker read,
        // such as Item Name.
        foreach (var part in new[] { "Background", "ItemPic", "Frame" }) Child(go.transform, part).AddComponent<Image>();
        Child(go.transform, "Item Name").AddComponent<TextMeshProUGUI>();
        return go;
    }

    static UIPotMakingManager PotionMakerWindow(UIGeneralManager hud)
    {
        GameObject window;
        var maker = Window<UIPotMakingManager>(hud, out window);
        hud.winPotMaking = window;
        // MiniGameSupplier sits beside the manager, which crafting uses to leave for the mini-game
        // scene.
        maker.gameObject.AddComponent<MiniGameSupplier>();
        Display(maker.potTypeToCraftGO);
        // Ten required-item displays and three reward displays; the test reads the first one's
        // Item Name.
        maker.requiredItemGO = Enumerable.Range(0, 10).Select(i => Display(Child(maker.transform, "Required" + i))).ToArray();
        maker.possibleRewardsGO = Enumerable.Range(0, 3).Select(i => Display(Child(maker.transform, "Reward" + i))).ToArray();
        maker.recipePurchaseBtnGO.AddComponent<Button>();
        maker.craftingInstructionBtnGO.AddComponent<Button>();
        return maker;
    }

    static MiniGameResultBoxHandler ResultBox(UIGeneralManager hud)
    {
        // The result box lives on the HUD's winMiniGame object, inactive until a result shows it;
        // Fill completes its other references.
        hud.winMiniGame = Child(hud.transform, "MiniGameResult");
        hud.winMiniGame.SetActive(false);
        hud.winMiniGame.AddComponent<AudioSource>();
        hud.winMiniGame.AddComponent<Animator>();
        hud.winMiniGame.AddComponent<ItemSupplier>();
        var box = hud.winMiniGame.AddComponent<MiniGameResultBoxHandler>();
        Fill(box);
        return box;
    }

    static UISlotInventory SlotOf(GameObject item)
    {
        return item.GetComponentInParent<UISlotInventory>();
    }

    [Theory]
    [InlineData(0, "HP Potion", "HP - 1 - Berry Crushing", MiniGameType.HPPotion, "Item.Potion.Health.S", "Health")]
    [InlineData(1, "DEF Potion", "DEF - 1 - Sieving", MiniGameType.DefensePotion, "Item.Potion.Defense.S", "Defense")]
    public void APotionIsMadeFromItsIngredientsThroughItsMiniGameAndTheResultBoxGivesThePotionOfTheGrade(int slot, string name, string scene,
        MiniGameType type, string potionId, string category)
    {
        var potion = Item<PotionItem>(potionId);
        var hud = World.Hud();
        QuestController.shared().AddQuest(Quest("Quest.Campungku.Q05"));
        var herb = Item<IngredientItem>("Item.Ingredient.Herb");
        var maker = PotionMakerWindow(hud);
        var npc = new GameObject("Potion Maker").AddComponent<PotionMakerSupplier>();
        npc.potionMaker = Resources.Load<SOPotionMaker>("GameAsset/PotionMakerList/PotionMaker.Campungku");
        npc.OpenShop(null);
        World.Run(0.1f);
        Assert.Equal(UIMenuWindowType.PotionMaking, hud.activeWindowType);
        Tap(Slots(maker)[slot]);
        Assert.True(maker.btnCraftGO.activeSelf);
        Assert.Equal(name, maker.potTypeToCraftGO.transform.Find("Item Name").GetComponent<TextMeshProUGUI>().text);
        // The chosen potion needs two herbs, and none are held yet.
        Assert.Equal("Herb\n0/2", maker.requiredItemGO[0].transform.Find("Item Name").GetComponent<TextMeshProUGUI>().text);

        // Two herbs but no money, then money but one herb: both refused.
        Inventory.AddItem(herb, 2);
        // Two herbs with no money are refused.
        maker.Craft();
        Assert.True(maker.mismatchPopup.activeSelf);
        maker.mismatchPopup.SetActive(false);
        Inventory.RemoveItem(herb, 1);
        // 10 money is the crafting cost here: after the successful craft both herbs and all the
        // money are gone.
        CurrencyController.shared().AddMoney(10, 0, 0);
        maker.Craft();
        Assert.True(maker.mismatchPopup.activeSelf);
        maker.mismatchPopup.SetActive(false);

        Inventory.AddItem(herb, 1);
        // The scene's fade-in is over before the player crafts.
        World.Run(1f);
        var loads = new System.Collections.Generic.List<string>();
        // Records each load; the loading screen again needs a LevelController to go on to the
        // mini-game scene.
        UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> loaded = (scene, mode) =>
        {
            loads.Add(scene.name);
            if (scene.name == "LoadingScreen") new GameObject("LevelController").AddComponent<LevelController>();
        };
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += loaded;
        try
        {
            maker.Craft();
            Assert.False(maker.mismatchPopup.activeSelf);
            Assert.Equal(0, Inventory.GetItemQty(herb));
            Assert.Equal(0, CurrencyController.shared().PlayerCurrency.Aggregate);
            // Eight seconds lets the loading screen finish and the theory's mini-game scene load.
            World.Run(8f);
        }
        finally
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= loaded;
        }
        Assert.Equal(new[] { "LoadingScreen", scene }, loads);

        // The mini-game saves what was played and its grade, then the world scene comes back.
        GameManager.shared().SetMiniGamePlayed(type);
        // Grade 1 and the played type are set by hand before the world scene loads; the callback
        // given to World.Hud builds the result box and a new potion maker window on the new HUD.
        GameManager.shared().SetMiniGameGrade(1);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Campungku");
        Engine.RunFrame();
        MiniGameResultBoxHandler box = null;
        UIPotMakingManager reopened = null;
        var events = new System.Collections.Generic.List<string>();
        // Only analytics lines about potions are kept, and exactly one crafting event naming the
        // theory's category must appear.
        Application.LogCallback record = (text, trace, type) => { if (text.StartsWith("Analytics event: Potion")) events.Add(text); };
        Application.logMessageReceived += record;
        hud = World.Hud(h => { box = ResultBox(h); reopened = PotionMakerWindow(h); }, false);
        Application.logMessageReceived -= record;
        Assert.StartsWith("Analytics event: Potion Crafting - " + category + " {", Assert.Single(events));
        Assert.True(hud.winMiniGame.activeSelf);
        // Grade 1 gives 2 potions, shown in the box and added to the inventory.
        Assert.Equal("2 " + potion.GetItemName(), box.itemText.text);
        Assert.Equal(2, Inventory.GetItemQty(potion));
        // Only the HP potion advances Q05's second mission.
        Assert.Equal(slot == 0 ? 1 : 0, Mission("Quest.Campungku.Q05", 1));
        // Touch stays off while the result box is shown and comes back once it closes.
        Assert.False(InputManager.shared().touchEnabled);
        Assert.True(hud.winPotMaking.activeSelf);
        Assert.Equal(5, Slots(reopened).Length);

        // Closing turns the animator's isOpen off; the closed state's animation event hides the box.
        box.CLOSE();
        // SendMessage calls the animation event's method by name, as the closed state would.
        box.SendMessage("ATSTART");
        Assert.False(hud.winMiniGame.activeSelf);
        Assert.True(InputManager.shared().touchEnabled);
        Assert.Equal(MiniGameType.None, GameManager.shared().GetMiniGamePlayed());
        reopened.ExitPotionMaking();
    }

    [Fact]
    public void ARecipeIsBoughtWhenAffordableAndThenShowsItsInstructions()
    {
        var hud = World.Hud();
        var recipe = Item<RecipeItem>("Item.Recipe.HP");
        var maker = PotionMakerWindow(hud);
        hud.ShowPotionMakerWindow(true, Resources.Load<SOPotionMaker>("GameAsset/PotionMakerList/PotionMaker.Campungku"));
        World.Run(0.1f);
        Tap(Slots(maker)[0]);
        // The instruction button stays hidden until the recipe is owned.
        Assert.False(maker.craftingInstructionBtnGO.activeSelf);

        maker.recipePurchaseBtnGO.GetComponent<Button>().onClick.Invoke();
        Assert.True(maker.recipePurchaseGO.activeSelf);
        Assert.Equal("30", maker.recipeBuyPriceGraphite.text);
        // At a price of 30 with no money, confirm is disabled, and BuyRecipe shows the popup
        // instead of buying.
        Assert.False(maker.recipeConfirmBuyBtn.interactable);
        maker.BuyRecipe();
        Assert.True(maker.popupGO.activeSelf);
        Assert.Equal(0, Inventory.GetItemQty(recipe));

        // 35 money covers the 30 price and leaves 5; once the recipe is owned, the purchase button
        // hides.
        CurrencyController.shared().AddMoney(35, 0, 0);
        maker.recipePurchaseBtnGO.GetComponent<Button>().onClick.Invoke();
        Assert.True(maker.recipeConfirmBuyBtn.interactable);
        maker.BuyRecipe();
        Assert.False(maker.popupGO.activeSelf);
        Assert.Equal(1, Inventory.GetItemQty(recipe));
        Assert.Equal(5, CurrencyController.shared().PlayerCurrency.Aggregate);
        Assert.False(maker.recipePurchaseBtnGO.activeSelf);

        maker.craftingInstructionBtnGO.GetComponent<Button>().onClick.Invoke();
        World.Run(0.1f);
        Assert.True(maker.recipeViewGO.activeSelf);
        Assert.Equal("Recipe.HP", maker.recipeInstSprite.sprite.name);
        // Back first closes the recipe view, then the window.
        Assert.False(maker.AndroidBackOnClick());
        Assert.True(maker.AndroidBackOnClick());
    }

    [Fact]
    public void AnApparatusIsTracedOverTheMenuAndReceived()
    {
        var hud = World.Hud();
        GameObject window;
        var tracer = Window<UIApparatusTracingManager>(hud, out window);
        hud.winTracing = window;
        var centrifuge = Item<ApparatusItem>("Item.Apparatus.Centrifuge");
        new GameObject("Apparatus Table").AddComponent<TracingSupplier>().OpenTracer();
        World.Run(0.1f);
        Assert.Equal(UIMenuWindowType.ApparatusTracing, hud.activeWindowType);
        Assert.Equal(11, Slots(tracer).Length);
        // The tutorial's buttons pick the test tube and the centrifuge by their place in the list.
        tracer.SelectTestTube();
        // The test tube is selected first, and the centrifuge after it.
        Assert.Equal("Test Tube\nOwned : 0", tracer.textItemName.text);
        tracer.SelectCentrifuge();
        Assert.True(tracer.btnTraceGO.activeSelf);
        Assert.Equal("Centrifuge\nOwned : 0", tracer.textItemName.text);

        // The tracing scene, loaded over the world, holds its camera, sounds and manager.
        LineTracingManager manager = null;
        // The handler makes the new scene active so the objects it builds land there, then gives
        // the active scene back to the world.
        UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> loaded = (scene, mode) =>
        {
            var world = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
            UnityEngine.SceneManagement.SceneManager.SetActiveScene(scene);
            new GameObject("SFX").AddComponent<MinigameSFXManager>();
            manager = World.Make<LineTracingManager>();
            // The MainCamera tag and an orthographic camera at z -10 let WorldToScreenPoint turn
            // the line points into touch positions below.
            manager.activeCamera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            manager.activeCamera.orthographic = true;
            manager.activeCamera.transform.position = new Vector3(0, 0, -10);
            manager.nameText = Child(manager.transform, "Name").AddComponent<Text>();
            manager.nextButton = Child(manager.transform, "Next").AddComponent<Button>();
            manager.gameObject.SetActive(true);
            UnityEngine.SceneManagement.SceneManager.SetActiveScene(world);
        };
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += loaded;
        try
        {
            tracer.Trace();
            World.Run(0.1f);
        }
        finally
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= loaded;
        }
        // While tracing, the HUD canvas is disabled, yet the window still counts as loaded.
        Assert.False(hud.GetComponentInParent<Canvas>().enabled);
        Assert.True(hud.AnyLoadedWindowExist);

        var controller = manager.GetComponentInChildren<LineTracingController>();
        // The first line group's points become screen positions, touched in order: Began on the
        // first, Moved through the rest, Ended on points[3], so four points at least are expected.
        var points = controller.lineGroups[0].points.Select(p => manager.activeCamera.WorldToScreenPoint(p.transform.position)).ToArray();
        controller.touchStateChanged(new[] { new TouchInput(0, points[0], TouchPhase.Began) });
        foreach (var point in points.Skip(1)) controller.touchStateChanged(new[] { new TouchInput(0, point, TouchPhase.Moved) });
        controller.touchStateChanged(new[] { new TouchInput(0, points[3], TouchPhase.Ended) });
        // 4.5 s covers the tracing result; the manager has then removed itself (null by Unity's
        // equality), and the HUD is back.
        World.Run(4.5f);

        Assert.Equal(5, Inventory.GetItemQty(centrifuge));
        Assert.True(manager == null);
        Assert.True(hud.GetComponentInParent<Canvas>().enabled);
        Assert.False(hud.AnyLoadedWindowExist);
        // Tracing gave five centrifuges, and the tracer's label shows the new count.
        Assert.Equal("Centrifuge\nOwned : 5", tracer.textItemName.text);
    }

    static bool Ring(UIPotionSlotEquipped slot)
    {
        // The gold ring marks a slot that can take the selected potion.
        return slot.transform.Find("GoldRing").gameObject.activeSelf;
    }

    [Fact]
    public void ATappedPotionGoesOnlyToAnOpenSlotAndItsRemoveButtonGivesItBack()
    {
        var hud = World.Hud();
        Inventory.AddItem(HpPotion, 2);
        var inv = InventoryWindow(hud);
        // Locked slot 4 refuses the drop that follows.
        inv.uiPotSlotEquipped[4].isLocked = true;
        hud.ShowInventoryWindow(true);
        World.Run(0.1f);
        var potion = Slots(inv)[0];

        Drag(potion, inv.uiPotSlotEquipped[4]);
        Assert.Null(Roub.Potions[4]);
        Assert.Equal(2, SlotOf(potion).StackedQuantity);

        // Tapping a potion rings the empty slots; tapping it again drops the selection.
        Tap(potion);
        // The ring shows on empty slot 1 while the potion is selected and goes off when it is
        // tapped again.
        Assert.True(Ring(inv.uiPotSlotEquipped[1]));
        Tap(potion);
        Assert.False(Ring(inv.uiPotSlotEquipped[1]));
        // With nothing selected, assigning does nothing.
        inv.uiPotSlotEquipped[1].AssignSelectedPotionToHere();
        Assert.Null(Roub.Potions[1]);

        Tap(potion);
        inv.uiPotSlotEquipped[1].AssignSelectedPotionToHere();
        Assert.Same(HpPotion, Roub.Potions[1].SOItem);
        Assert.Equal(1, Inventory.GetItemQty(HpPotion));
        Assert.Equal(1, SlotOf(potion).StackedQuantity);
        // After the assignment the other slots' rings go off.
        Assert.False(Ring(inv.uiPotSlotEquipped[0]));
        // The filled slot takes no second potion.
        Tap(potion);
        // A filled slot takes no second potion, and the stack stays at 1.
        inv.uiPotSlotEquipped[1].AssignSelectedPotionToHere();
        Assert.Equal(1, SlotOf(potion).StackedQuantity);
        // This tap clears the selection before the equipped slot is tapped.
        Tap(potion);

        var equipped = inv.uiPotSlotEquipped[1];
        Tap(equipped.item);
        // Tapping the equipped potion shows its remove button; removing it returns it to stock (2)
        // and hides the button again.
        Assert.True(equipped.transRemoveButton.gameObject.activeSelf);
        equipped.RemoveItem();
        Assert.Null(Roub.Potions[1]);
        Assert.Equal(2, Inventory.GetItemQty(HpPotion));
        Assert.Equal(2, SlotOf(potion).StackedQuantity);
        Assert.False(equipped.transRemoveButton.gameObject.activeSelf);
    }

    [Fact]
    public void ThePotionMakerIsRememberedForTheNextSceneOnlyWhileItIsOpen()
    {
        var hud = World.Hud();
        var potionMaker = Resources.Load<SOPotionMaker>("GameAsset/PotionMakerList/PotionMaker.Campungku");
        PotionMakerWindow(hud);
        hud.ShowPotionMakerWindow(true, potionMaker);
        World.Run(0.1f);
        // Opening the potion maker records it as the current menu window.
        Assert.Same(potionMaker, MiscGameDataManager.shared().GetCurrentMenuWindow().potionMaker);

        hud.CloseActiveWindow();
        Assert.False(hud.winPotMaking.activeSelf);
        Assert.Equal(UIMenuWindowType.None, hud.activeWindowType);
        // After closing, OpenLastActiveWindow finds no window to reopen.
        SceneController.shared().OpenLastActiveWindow();
        Assert.False(hud.winPotMaking.activeSelf);
    }
}
