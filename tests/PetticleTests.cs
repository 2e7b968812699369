/*
 * Builds HUD windows out of plain objects, then drives the Petcubator, the formation window and
 * petticle items through their public methods and checks the inventory, the petticle list, the
 * equipped array and whether the bonding scene is loaded. Child, Fill and Window assemble each
 * window as an inactive panel under the HUD returned by World.Hud(), with reflection setting the
 * manager's reference fields. Petcubator and Formation add the slots and displays each manager
 * reads, and they must run before the window is opened. The bonding test hooks
 * SceneManager.sceneLoaded so the additively loaded scene gets its manager, and it unhooks in a
 * finally block.
 */
using System;
using System.Linq;
using System.Reflection;
using Alriria.Core;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Petticles: bonding in the Petcubator (with the additive bonding scene), arranging the formation,
/// and their level, skills and damage; windows opened through the HUD's UIGeneralManager.
/// </summary>
public class PetticleTests
{
    /// <summary>
    /// Matched by name in BondingSceneLoaded, and passed to GetSceneByName to check that the scene
    /// loads during bonding and unloads afterwards.
    /// </summary>
    const string BondingScene = "Scene.PetticleBonding";

    /// <summary>
    /// Each access loads the asset from this path again. Checks such as soCardItem == Card rely on
    /// the button holding the same asset object.
    /// </summary>
    static CardItem Card { get { return Resources.Load<CardItem>("GameAsset/ItemList/Item.Card.NaCl"); } }
    static OrbItem Orb(string name) { return Resources.Load<OrbItem>("GameAsset/ItemList/Item.Orb." + name); }
    /// <summary>
    /// The id is both the asset path under PetticleList and the itemIDrif the tests later compare,
    /// for example "AioBond.NaCl.Lv02".
    /// </summary>
    static SOPetticleRif Pet(string id) { return Resources.Load<SOPetticleRif>("GameAsset/PetticleList/" + id); }
    static InventoryController Inventory { get { return InventoryController.shared(); } }
    static PetticleManager Petticles { get { return PetticleManager.shared(); } }

    /// <summary>
    /// Walks a slash-separated path and reuses an existing child at each step, so the same path
    /// always resolves to one object. For example, "transOrbsPanel Scroll/transOrbsPanel" gives a
    /// scroll object with a grid child.
    /// </summary>
    static GameObject Child(Transform parent, string path, Type component = null)
    {
        foreach (var name in path.Split('/'))
        {
            var next = parent.Find(name);
            if (next == null)
            {
                // Each new object gets a RectTransform so it can sit under UI. SetParent with
                // false keeps its local values rather than its world position.
                next = new GameObject(name, typeof(RectTransform)).transform;
                next.SetParent(parent, false);
            }
            parent = next;
        }
        // The component goes only on the last object of the path, and it is added on every call,
        // including when the path already existed.
        if (component != null) parent.gameObject.AddComponent(component);
        return parent.gameObject;
    }

    /// <summary>Every unset inspector reference gets a child object of its own (GameObjects inactive).</summary>
    static void Fill(Component c)
    {
        // Only public instance fields are visited. Private fields, such as transInventorySlots,
        // are set by Window through a NonPublic lookup instead.
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var t = f.FieldType;
            // Skips fields that are neither GameObject nor Component, abstract types (AddComponent
            // cannot make them) and fields already set. The cast to UnityEngine.Object uses
            // Unity's null check, so a destroyed reference counts as empty and gets replaced.
            if ((t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) || t.IsAbstract || (Object)f.GetValue(c) != null) continue;
            // The child is named after the field. If a child of that name already exists, it is
            // reused and gets the component.
            var go = Child(c.transform, f.Name);
            // Unset GameObject fields such as popupSuccess and popupFailed start inactive, which
            // is why the tests can assert they stay hidden until the manager shows them.
            if (t == typeof(GameObject)) go.SetActive(false);
            // A Transform-typed field gets the child's own transform, because Child already gave
            // it a RectTransform. Every other component type is added new.
            f.SetValue(c, t == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(t) ? go.transform : (object)go.AddComponent(t));
        }
    }

    /// <summary>
    /// A window as the scene holds it: an inactive panel under the HUD with the manager inside, and
    /// a scroll view with a grid for each inventory panel field.
    /// </summary>
    static T Window<T>(UIGeneralManager hud, string name, out GameObject window, params string[] panels) where T : Component
    {
        // The window starts inactive, so the tests can see it opened by the game's own calls and
        // see it deactivated again on exit.
        window = new GameObject(name + "Window", typeof(RectTransform));
        window.SetActive(false);
        window.transform.SetParent(hud.transform, false);
        // The manager sits one level below the window root, so GetComponentInParent walks up
        // through the window to reach the HUD's canvas.
        var go = Child(window.transform, name);
        var manager = go.AddComponent<T>();
        foreach (var panel in panels)
        {
            // Each panel name must equal a field of T. GetField returns null for an unknown name,
            // and the SetValue call then throws.
            var grid = Child(go.transform, panel + " Scroll/" + panel, typeof(GridLayoutGroup));
            grid.transform.parent.gameObject.AddComponent<ScrollRect>();
            typeof(T).GetField(panel, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, grid.transform);
        }
        return manager;
    }

    /// <summary>
    /// Returns each slot's item object in hierarchy order. By default GetComponentsInChildren skips
    /// slots on inactive objects.
    /// </summary>
    static GameObject[] Buttons(Transform panel)
    {
        return panel.GetComponentsInChildren<UISlotInventory>().Select(s => s.item).ToArray();
    }

    static void Tap(GameObject button)
    {
        // Invokes the listeners directly, with no EventSystem or pointer, and throws if the object
        // has no Button.
        button.GetComponent<Button>().onClick.Invoke();
    }

    // ---------------------------------------------------------------- Petcubator

    static UIPetcubatorManager Petcubator(UIGeneralManager hud)
    {
        // The out argument stores the window root in the HUD's winPetcubator field, which the exit
        // checks read later.
        var pm = Window<UIPetcubatorManager>(hud, "PetcubatorManager", out hud.winPetcubator, "transCardsPanel", "transOrbsPanel");
        pm.gameObject.AddComponent<PetticleSupplier>();
        var card = Child(pm.transform, "CardSlot");
        Child(card.transform, "Item");
        Child(card.transform, "ButtonRemove");
        pm.cardSlotInPetcubator = card.AddComponent<UIPetCardInPetcubator>();
        // Three orb slots, each carrying its index and a link back to pm. Place fills them in the
        // order the orbs are given.
        pm.orbSlotInPetcubator = new UIOrbSlotPetcubator[3];
        pm.placedOrbRectTransform = new RectTransform[3];
        for (int i = 0; i < 3; i++)
        {
            var slot = Child(pm.transform, "OrbSlot" + i, typeof(Image));
            Child(slot.transform, "Item");
            Child(slot.transform, "ButtonRemove");
            pm.orbSlotInPetcubator[i] = slot.AddComponent<UIOrbSlotPetcubator>();
            pm.orbSlotInPetcubator[i].slotIndex = i;
            pm.orbSlotInPetcubator[i].petcubatorMgr = pm;
            var placed = Child(pm.transform, "PlacedOrb" + i);
            Child(placed.transform, "Orb Icon", typeof(Image));
            Child(placed.transform, "Orb Name", typeof(TextMeshProUGUI));
            // These displays show a placed orb. The tests expect entry 1 active after Cl is
            // placed, and entry 0 inactive once the card is taken back.
            pm.placedOrbRectTransform[i] = placed.GetComponent<RectTransform>();
        }
        // Runs after the arrays are set, so only the remaining empty references get children.
        // popupSuccess must exist before the next line reaches into it.
        Fill(pm);
        // This is the handler the bonding test clicks to close the success popup.
        Child(pm.popupSuccess.transform, "Panel", typeof(UIPopupHandler));
        return pm;
    }

    static void OpenPetcubator()
    {
        // Opens the Petcubator through a supplier given the Petcubator pettaker and its
        // crafting-chance asset. Run(0.1f) lets frames pass so the window can open.
        var pettaker = new GameObject("Pettaker").AddComponent<PettakerSupplier>();
        pettaker.pettaker = Resources.Load<SOPettaker>("GameAsset/PettakerList/Pettaker.Petcubator");
        pettaker.craftingChance = Resources.Load<SOCraftingChance>("GameAsset/CraftingChance/CraftingChance.Pettaker");
        pettaker.OpenShop();
        World.Run(0.1f);
    }

    static GameObject CardButton(UIPetcubatorManager pm)
    {
        // First throws if no card button exists, so the card must be in the inventory before the
        // window is opened.
        return Buttons(pm.transCardsPanel).First(b => b.GetComponent<UIPetCardDragHandler>().soCardItem == Card);
    }

    /// <summary>Taps the card and each orb in the inventory, then the incubator slot for each.</summary>
    static void Place(UIPetcubatorManager pm, params OrbItem[] orbs)
    {
        // Placing is select-then-target: tap an inventory button, then call the slot's select
        // method. With one orb given, slots 1 and 2 stay empty.
        Tap(CardButton(pm));
        pm.SelectPetCardSlot();
        var slots = new Action[] { pm.SelectFirstOrbSlot, pm.SelectSecondOrbSlot, pm.SelectThirdOrbSlot };
        for (int i = 0; i < orbs.Length; i++)
        {
            // The orb panel is read again for each orb, after the previous placement.
            Tap(Buttons(pm.transOrbsPanel).First(b => b.GetComponent<UIOrbDragHandler>().soOrbItem == orbs[i]));
            slots[i]();
        }
    }

    /// <summary>Plays the engine's part for Scene.PetticleBonding: the objects the scene holds.</summary>
    static void BondingSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // While hooked, this runs for every scene load, so any scene other than the bonding one is
        // ignored.
        if (scene.name != BondingScene) return;
        var main = SceneManager.GetActiveScene();
        // New objects go into the active scene, so the bonding scene is made active while its
        // objects are built, then the earlier scene is restored at the end.
        SceneManager.SetActiveScene(scene);
        var manager = World.Make<PetticleBondingManager>();
        manager.petticleContainer = new GameObject("Petticle");
        manager.petticleVFXContainer = new GameObject("VFX");
        manager.petticleText = new GameObject("Name", typeof(Text), typeof(Animator)).GetComponent<Text>();
        manager.petticleMolecule = new GameObject("Formula", typeof(Image), typeof(Animator)).GetComponent<Image>();
        // The object is activated only after every field above has been set.
        manager.gameObject.SetActive(true);
        SceneManager.SetActiveScene(main);
    }

    [Fact]
    public void BondingTheRightCardAndOrbsGivesANewPetticleThroughTheBondingScene()
    {
        var hud = World.Hud();
        var pm = Petcubator(hud);
        Inventory.AddItem(Card, 1);
        Inventory.AddItem(Orb("Na"), 1);
        Inventory.AddItem(Orb("Cl"), 1);
        // The quest is added so that its first mission count can be checked after bonding.
        var quest = Resources.Load<SOQuest>("GameAsset/QuestList/Quest.Campungku.Q06");
        QuestController.shared().AddQuest(quest);
        OpenPetcubator();
        Assert.Same(pm, hud.activeWindow);

        Place(pm, Orb("Na"), Orb("Cl"));
        // The card takes two orbs, so after Na and Cl the third slot is locked and the second
        // placed-orb display is shown.
        Assert.True(pm.orbSlotInPetcubator[2].isLocked);
        Assert.True(pm.placedOrbRectTransform[1].gameObject.activeSelf);

        // Hooked before IobonClick starts the additive load. Unhooked in finally, so a failed
        // assertion cannot leave the handler active for other tests.
        SceneManager.sceneLoaded += BondingSceneLoaded;
        try
        {
            pm.IobonClick();
            World.Run(0.1f);
            Assert.True(SceneManager.GetSceneByName(BondingScene).isLoaded);
            // While the bonding scene is up, the Petcubator's canvas is disabled, and no petticle
            // exists yet.
            Assert.False(pm.GetComponentInParent<Canvas>().enabled);
            Assert.True(hud.AnyLoadedWindowExist);
            Assert.Empty(Petticles.GetPetticles());

            // The bonding model's animation events.
            var model = Object.FindObjectOfType<PetticleBondingController>();
            // These are the animation event methods, called directly because no animation plays
            // them here.
            model.PlayVFX();
            model.TriggerAnimationDone();
            // Runs long enough for the scene to unload and for the result to be applied.
            World.Run(2.1f);
        }
        finally
        {
            SceneManager.sceneLoaded -= BondingSceneLoaded;
        }

        Assert.False(SceneManager.GetSceneByName(BondingScene).isLoaded);
        Assert.Null(Object.FindObjectOfType<PetticleBondingManager>());
        Assert.True(pm.GetComponentInParent<Canvas>().enabled);
        Assert.False(hud.AnyLoadedWindowExist);
        // The crafting chance rolls level 2, so the card's second form joins.
        var pet = Assert.Single(Petticles.GetPetticles());
        Assert.Equal("AioBond.NaCl.Lv02", pet.itemIDrif);
        Assert.Equal(1, QuestController.shared().GetQuestItem(quest).GetAmount(quest.questMission[0]));
        Assert.True(pm.popupSuccess.activeSelf);
        Assert.Equal("SALTLING : Lvl 2", pm.popupSuccessPetticleName.text);
        Assert.True(pm.cardSlotInPetcubator.item == null);
        Assert.Equal(0, Inventory.GetItemQty(Card));
        Assert.Equal(0, Inventory.GetItemQty(Orb("Na")));
        Assert.Equal(0, Inventory.GetItemQty(Orb("Cl")));

        // The handler is called with null pointer data, and it still closes the popup.
        pm.popupSuccess.GetComponentInChildren<UIPopupHandler>().OnPointerClick(null);
        Assert.False(pm.popupSuccess.activeSelf);
    }

    [Fact]
    public void AWrongBondTypeOrWrongOrbsUseUpTheCardAndOrbsAndGiveNoPetticle()
    {
        // The right orbs with Covabon pressed for an Iobon card; then K (a triangle like Na) in Na's place.
        foreach (var (orb, bondingType) in new[] { ("Na", 1), ("K", 0) })
        {
            // Each pass builds a new HUD and window. Cl is stocked twice so one stays behind to
            // test the full-slot refusal and to remain after the failed bond.
            var hud = World.Hud();
            var pm = Petcubator(hud);
            Inventory.AddItem(Card, 1);
            Inventory.AddItem(Orb(orb), 1);
            Inventory.AddItem(Orb("Cl"), 2);
            OpenPetcubator();
            Place(pm, Orb(orb), Orb("Cl"));
            Assert.False(pm.orbSlotInPetcubator[0].item == null);
            // The filled orb slot takes no second orb.
            var cl = Buttons(pm.transOrbsPanel).First(b => b.GetComponent<UIOrbDragHandler>().soOrbItem == Orb("Cl"));
            Tap(cl);
            pm.SelectSecondOrbSlot();
            // A stack count of 1 shows the second Cl was not taken into the already filled slot.
            Assert.Equal(1, cl.GetComponentInParent<UISlotInventory>().StackedQuantity);

            // 1 and 0 are bond-type numbers: the pass with the right orbs uses 1, the pass with K
            // uses 0. Either failure consumes the card and the placed orbs: Cl goes from 2 to 1.
            pm.BondPetticle(bondingType);
            Assert.True(pm.popupFailed.activeSelf);
            Assert.True(pm.cardSlotInPetcubator.item == null);
            Assert.True(pm.orbSlotInPetcubator[0].item == null);
            Assert.Equal(0, Inventory.GetItemQty(Card));
            Assert.Equal(0, Inventory.GetItemQty(Orb(orb)));
            Assert.Equal(1, Inventory.GetItemQty(Orb("Cl")));
            World.Run(0.1f);
            Assert.Empty(Petticles.GetPetticles());
            Assert.False(SceneManager.GetSceneByName(BondingScene).isLoaded);
        }
    }

    [Fact]
    public void WithNoCardOrAnEmptyOrbSlotNothingHappensAndClosingReturnsNothingUsed()
    {
        var hud = World.Hud();
        var pm = Petcubator(hud);
        Inventory.AddItem(Card, 1);
        Inventory.AddItem(Orb("Na"), 1);
        Inventory.AddItem(Orb("Cl"), 1);
        OpenPetcubator();

        // With no card placed, IobonClick shows neither popup.
        pm.IobonClick();
        Assert.False(pm.popupFailed.activeSelf);

        // Cl's slot stays empty.
        Place(pm, Orb("Na"));
        // With a card but an empty orb slot, nothing is consumed and both popups stay hidden.
        pm.IobonClick();
        Assert.False(pm.popupFailed.activeSelf);
        Assert.False(pm.popupSuccess.activeSelf);
        Assert.False(pm.cardSlotInPetcubator.item == null);
        Assert.Equal(1, Inventory.GetItemQty(Card));
        Assert.Equal(1, Inventory.GetItemQty(Orb("Na")));

        // Taking the card back hands it and the placed orb back to their stacks.
        var naButton = Buttons(pm.transOrbsPanel).First(b => b.name == "Sodium Orb");
        // While Na is placed, its stack shows 0.
        Assert.Equal(0, naButton.GetComponentInParent<UISlotInventory>().StackedQuantity);
        // Removing the card relocks the orb slots and sends the orb back, so its stack and the
        // card's each read 1.
        pm.cardSlotInPetcubator.RemoveItem();
        Assert.True(pm.orbSlotInPetcubator[0].isLocked);
        Assert.True(pm.orbSlotInPetcubator[0].item == null);
        Assert.False(pm.placedOrbRectTransform[0].gameObject.activeSelf);
        Assert.Equal(1, naButton.GetComponentInParent<UISlotInventory>().StackedQuantity);
        Assert.Equal(1, CardButton(pm).GetComponentInParent<UISlotInventory>().StackedQuantity);

        // Closing destroys what was placed without a save, so the inventory keeps it all.
        pm.ExitPetcubator();
        World.Run(0.1f);
        Assert.False(hud.winPetcubator.activeSelf);
        Assert.Equal(1, Inventory.GetItemQty(Card));
        Assert.Equal(1, Inventory.GetItemQty(Orb("Na")));
        Assert.Empty(Petticles.GetPetticles());
    }

    // ---------------------------------------------------------------- Formation

    static UIPetticleSlotEquipped Slot(UIPetticleFormationManager fm, string name, int index)
    {
        // The slot gets the four children its component uses: Item, ButtonRemove, GoldRing and
        // Lock.
        var go = Child(fm.transform, name, typeof(Image));
        foreach (var part in new[] { "Item", "ButtonRemove", "GoldRing", "Lock" }) Child(go.transform, part);
        var slot = go.AddComponent<UIPetticleSlotEquipped>();
        slot.slotIndex = index;
        slot.petFormMgr = fm;
        slot.ringAndLockAnimator = go.AddComponent<Animator>();
        slot.txtPetName = Child(go.transform, "Name", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        return slot;
    }

    static UIPetticleFormationManager Formation(UIGeneralManager hud)
    {
        var fm = Window<UIPetticleFormationManager>(hud, "PetticleFormation", out hud.winPetSel, "transInventorySlots");
        // Actives take indices 0, 2 and 4, and each support takes the index after its active. This
        // matches the seven-entry Equipped array, where the passive is entry 6.
        fm.uiPetSlotActive = new[] { Slot(fm, "Active0", 0), Slot(fm, "Active1", 2), Slot(fm, "Active2", 4) };
        fm.uiPetSlotSupport = new[] { Slot(fm, "Support0", 1), Slot(fm, "Support1", 3), Slot(fm, "Support2", 5) };
        fm.uiPetSlotPassive = Slot(fm, "Passive", 6);
        fm.uiPetSlotPassive.isLocked = true;
        fm.transActiveSkillDisplay = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            // Each active is linked to its support and back. Supports start locked; filling an
            // active unlocks its support.
            fm.uiPetSlotActive[i].unlockableSlot = fm.uiPetSlotSupport[i];
            fm.uiPetSlotSupport[i].battlePetSlot = fm.uiPetSlotActive[i];
            fm.uiPetSlotSupport[i].isLocked = true;
            // These child paths are the ones the tests read back with Find, for example
            // "SkillHeader/Atk number" and "Petticle/Img Combo".
            var display = Child(fm.transform, "ActiveSkill" + i).transform;
            foreach (var part in new[] { "Petticle/PetIcon 1/Background", "Petticle/PetIcon 1/ItemPic", "Petticle/PetIcon 2/Background", "Petticle/PetIcon 2/ItemPic" })
                Child(display, part, typeof(Image));
            Child(display, "Petticle/Img Combo");
            foreach (var part in new[] { "SkillHeader/Skill Name", "SkillHeader/CD number", "SkillHeader/Atk number", "Skill Desc" })
                Child(display, part, typeof(TextMeshProUGUI));
            fm.transActiveSkillDisplay[i] = display;
        }
        // Fill gives children to the references still empty, such as transPassiveSkillDisplay,
        // playerStatsDisplayer and tutorialFrame. The passive display's own children are added
        // afterwards, under the transform Fill created.
        Fill(fm);
        foreach (var part in new[] { "PetIcon 1/Background", "PetIcon 1/ItemPic" }) Child(fm.transPassiveSkillDisplay, part, typeof(Image));
        foreach (var part in new[] { "Skill Name", "Skill Desc" }) Child(fm.transPassiveSkillDisplay, part, typeof(TextMeshProUGUI));
        Fill(fm.playerStatsDisplayer);
        fm.tutorialFrame.AddComponent<TutorialMenuController>();
        return fm;
    }

    static GameObject PetButton(UIPetticleFormationManager fm, SOPetticleRif pet)
    {
        // transInventorySlots is private, so it is read through reflection after Window has set
        // it.
        var slots = (Transform)typeof(UIPetticleFormationManager).GetField("transInventorySlots", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fm);
        return Buttons(slots).First(b => b.GetComponent<UIPetticleDragHandler>().soPetticleRif == pet);
    }

    static string[] Equipped()
    {
        // Maps each equipped entry to its id and keeps empty entries as null, so the position of
        // each petticle can be asserted.
        return Petticles.GetEquippedPetticles2().Select(p => p == null ? null : p.itemIDrif).ToArray();
    }

    [Fact]
    public void ArrangingTheFormationEquipsAnActiveAndItsSupportWithTheComboSkillAndDamage()
    {
        var hud = World.Hud();
        var fm = Formation(hud);
        Petticles.AddPetticle(Pet("AioBond.NaCl.Lv01"));
        Petticles.AddPetticle(Pet("AioBond.NaCl.Lv01"));
        Petticles.AddPetticle(Pet("CovBond.H2O.Lv01"));
        new GameObject("HUD Button").AddComponent<UIWindowCaller>().PopWindowPetticleSelection();
        World.Run(0.1f);
        Assert.Same(fm, hud.activeWindow);

        Tap(PetButton(fm, Pet("AioBond.NaCl.Lv01")));
        fm.SelectMidActive();
        // The middle active slot reports to the second skill display.
        var display = fm.transActiveSkillDisplay[1];
        Assert.Equal("Salt Bite", display.Find("SkillHeader/Skill Name").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("1.20", display.Find("SkillHeader/Atk number").GetComponent<TextMeshProUGUI>().text);
        Assert.False(fm.uiPetSlotSupport[1].isLocked);

        // A support must enhance the active one: a second NaCl is refused.
        Tap(PetButton(fm, Pet("AioBond.NaCl.Lv01")));
        // No gold ring appears for a second NaCl, and assigning it leaves the support empty.
        Assert.False(fm.uiPetSlotSupport[1].transform.Find("GoldRing").gameObject.activeSelf);
        fm.SelectMidSupport();
        Assert.Null(fm.uiPetSlotSupport[1].item);

        Tap(PetButton(fm, Pet("CovBond.H2O.Lv01")));
        Assert.True(fm.uiPetSlotSupport[1].transform.Find("GoldRing").gameObject.activeSelf);
        fm.SelectMidSupport();
        // With H2O as support, the combo skill replaces Salt Bite, the attack rises from 1.20 to
        // 2.50 and the combo image shows.
        Assert.Equal("Brine", display.Find("SkillHeader/Skill Name").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("2.50", display.Find("SkillHeader/Atk number").GetComponent<TextMeshProUGUI>().text);
        Assert.True(display.Find("Petticle/Img Combo").gameObject.activeSelf);
        Assert.Contains("\"AioBond.NaCl.-CovBond.H2O.\"", Petticles.ToJsonString());

        fm.ExitPetticleSelection();
        World.Run(0.1f);
        Assert.False(hud.winPetSel.activeSelf);
        // Middle active is index 2, its support index 3; every other entry is null.
        Assert.Equal(new[] { null, null, "AioBond.NaCl.Lv01", "CovBond.H2O.Lv01", null, null, null }, Equipped());
    }

    [Fact]
    public void AFormationWithNoActivePetticleOrMoreThanFiveIsRefused()
    {
        var hud = World.Hud();
        var fm = Formation(hud);
        for (int i = 0; i < 3; i++)
        {
            Petticles.AddPetticle(Pet("AioBond.NaCl.Lv01"));
            Petticles.AddPetticle(Pet("CovBond.H2O.Lv01"));
        }
        new GameObject("HUD Button").AddComponent<UIWindowCaller>().PopWindowPetticleSelection();
        World.Run(0.1f);
        // Exiting with no active petticle shows the invalid-formation popup and keeps the window
        // open.
        fm.ExitPetticleSelection();
        Assert.True(fm.popupInvalidFormation.activeSelf);
        Assert.True(hud.winPetSel.activeSelf);
        fm.popupInvalidFormation.SetActive(false);

        // Three actives, two supports and a passive.
        var s = fm.uiPetSlotSupport;
        // This fills three actives, the first two supports and the passive: six petticles in all.
        foreach (var slot in fm.uiPetSlotActive.Concat(new[] { s[0], s[1], fm.uiPetSlotPassive }))
        {
            Tap(PetButton(fm, Pet(fm.uiPetSlotActive.Contains(slot) ? "AioBond.NaCl.Lv01" : "CovBond.H2O.Lv01")));
            slot.AssignSelectedPetticleToHere();
            Assert.False(slot.item == null);
        }
        // Six equipped is refused: the back button returns false and the popup shows.
        Assert.False(fm.AndroidBackOnClick());
        Assert.True(fm.popupInvalidFormation.activeSelf);
        Assert.True(hud.winPetSel.activeSelf);

        // Removing the passive returns H2O to its stack and leaves five equipped, which the back
        // button accepts.
        fm.uiPetSlotPassive.RemoveItem();
        Assert.Equal(1, PetButton(fm, Pet("CovBond.H2O.Lv01")).GetComponentInParent<UISlotInventory>().StackedQuantity);
        Assert.True(fm.AndroidBackOnClick());
        World.Run(0.1f);
        Assert.False(hud.winPetSel.activeSelf);
        // Entry 5 (the third support) and entry 6 (the passive) are empty.
        Assert.Equal(new[] { "AioBond.NaCl.Lv01", "CovBond.H2O.Lv01", "AioBond.NaCl.Lv01", "CovBond.H2O.Lv01", "AioBond.NaCl.Lv01", null, null }, Equipped());
    }

    // ---------------------------------------------------------------- Level

    [Fact]
    public void APetticleNoLongerGainsLevelsOrPointsAndKeepsTheSkillAndDamageOfItsLevel()
    {
        // The test starts from a reset world state rather than from a HUD.
        World.Reset();
        Petticles.AddPetticle(Pet("AioBond.NaCl.Lv01"));
        var pet = Assert.Single(Petticles.GetPetticles());

#pragma warning disable CS0618 // retired by the game: a petticle no longer levels up
        Assert.False(pet.AddPetticlePointBy1());
        Assert.False(pet.AddPetticleLevelBy1());
        Assert.Equal(0, pet.PetticlePoint);
#pragma warning restore CS0618
        Assert.Equal(1, pet.Level);
        // The level 1 multiplier is the 1.20 the formation display shows.
        Assert.Equal(1.2f, pet.GetDamageMultiplier());
        Assert.Equal("Skill.SaltBite.Lv01", pet.SOPetticleRif.GetSOSkill().objectID);
        // A support that forms no combo with it leaves it its own skill.
        Assert.Equal("Skill.SaltBite.Lv01", pet.SOPetticleRif.GetSOSkill(true, Pet("AioBond.NaCl.Lv02")).objectID);

        // A higher level is another form of the card, with its own skill and damage.
        var lv2 = new PetticleItem(Pet("AioBond.NaCl.Lv02"));
        Assert.Equal(2, lv2.Level);
        Assert.Equal(1.5f, lv2.GetDamageMultiplier());
        Assert.Equal("Skill.SaltBite.Lv02", lv2.SOPetticleRif.GetSOSkill().objectID);
        Assert.Equal(pet.GetPetticleGenericID(), lv2.GetPetticleGenericID());
        Assert.Equal("Iobon", lv2.GetPetticleType());
    }
}
