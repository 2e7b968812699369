/*
 * Builds the older HUD by hand in a fresh world, wiring each reference a prefab would supply, and
 * then drives it through onClick events and direct calls. Child parents each new object under a
 * given one, and IsOpen reads the Animator's "isOpen" bool, which is how a menu's open state is
 * checked here. One test follows the avatar opening the menu bar and a window taking over from it.
 * The other checks that the payment popup's confirm button follows the player's money for the
 * price times the stepper's quantity.
 */
using System.Collections.Generic;
using Alriria.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The older HUD generation: the avatar that opens the menu bar, HUDMenuContoller's windows, and the
/// payment popup of the old shop, potion and petticle menus.
/// </summary>
public class LegacyMenuTests
{
    static GameObject Child(GameObject parent, string name, params System.Type[] components)
    {
        var go = new GameObject(name, components);
        // Passing false keeps the child's local position, rotation and scale as given rather than
        // keeping its world placement.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static bool IsOpen(Component menu)
    {
        // Needs an Animator on the menu's object; the bool is read as it was last set.
        return menu.GetComponent<Animator>().GetBool("isOpen");
    }

    [Fact]
    public void AvatarOpensTheMenuBar_QuestWindowOpensAndCloses()
    {
        World.Reset("Scene.Campungku");
        new GameObject("Input").AddComponent<InputManager>();
        // The input manager and a camera tagged MainCamera exist before the avatar is built, so
        // Camera.main can find the camera.
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";

        var bar = new GameObject("MenuBar").AddComponent<MenuBarHandler>();
        bar.Menus = new List<Button>();
        // The bar starts inactive, so the later activeSelf check shows that the avatar's click
        // activated it.
        bar.gameObject.SetActive(false);
        var quest = World.Make<QuestBoxHandler>("MenuQuest");
        quest.viewer = Child(quest.gameObject, "Quests", typeof(RectTransform), typeof(GridLayoutGroup)).AddComponent<QuestViewer>();
        quest.backbutton = Child(quest.gameObject, "Back", typeof(Button));

        var hud = World.Make<HUDMenuContoller>();
        hud.MenuBarHandler = bar.gameObject;
        hud.MenuQuest = quest.gameObject;
        hud.gameObject.SetActive(true);

        var avatar = World.Make<RoubAvatar>("RoubAvatar");
        avatar.gameObject.AddComponent<Button>();
        avatar.gameObject.AddComponent<BattleAvatarObject>();
        Child(avatar.gameObject, "Image", typeof(Image));
        Child(avatar.gameObject, "HP", typeof(Image), typeof(BindCircle));
        avatar.gameObject.SetActive(true);
        World.Run(0.05f);

        avatar.GetComponent<Button>().onClick.Invoke();
        Assert.True(bar.gameObject.activeSelf);
        Assert.True(IsOpen(bar));
        Assert.False(hud.AnyWindowOpenedExceptMenuBar());

        hud.OpenQuest();
        Assert.True(quest.gameObject.activeSelf);
        Assert.True(IsOpen(quest));
        // Opening a window closes the menu bar's animator, though the bar object itself stays
        // active.
        Assert.False(IsOpen(bar));
        Assert.True(hud.AnyWindowOpenedExceptMenuBar());

        // While a window is open the avatar leaves the menu bar alone.
        avatar.GetComponent<Button>().onClick.Invoke();
        Assert.False(IsOpen(bar));

        quest.CLOSE();
        Assert.False(IsOpen(quest));
    }

    /// <summary>The payment popup prefab: texts, close and confirm buttons, the quantity stepper.</summary>
    static PopupPaymentHandler Popup()
    {
        var popup = World.Make<PopupPaymentHandler>("PopupPayment");
        var go = popup.gameObject;
        popup.detailText = Child(go, "Detail", typeof(Text));
        popup.closeButton = Child(go, "Close", typeof(Button));
        popup.confirmButton = Child(go, "Confirm", typeof(Image), typeof(Button), typeof(ItemContentButton));
        popup.currencyPriceText = Child(go, "Price", typeof(Text));
        popup.currencyIcon = Child(go, "Icon", typeof(Image), typeof(CurrencyIconViewer));
        popup.OwnedObject = Child(go, "Owned", typeof(Text));
        popup.numberStepper = Child(go, "Stepper");
        // The stepper's child objects are wired before the popup is activated, so every reference
        // is set when its components first run.
        var stepper = popup.numberStepper.AddComponent<NumberStepperHandler>();
        stepper.stepUpObject = Child(popup.numberStepper, "Up", typeof(Button), typeof(TapAndHoldComponent));
        stepper.stepDownObject = Child(popup.numberStepper, "Down", typeof(Button), typeof(TapAndHoldComponent));
        stepper.stepValueObject = Child(popup.numberStepper, "Value", typeof(Text));
        go.SetActive(true);
        return popup;
    }

    [Fact]
    public void PaymentPopup_RefusesWhenTheMoneyIsShort_ForTheChosenQuantity()
    {
        World.Reset();
        CurrencyController.shared().AddMoney(100, 0, 0);
        var popup = Popup();
        var confirm = popup.confirmButton.GetComponent<Button>();
        var price = popup.currencyPriceText.GetComponent<Text>();
        var stepper = popup.numberStepper.GetComponent<NumberStepperHandler>();
        var confirmed = new List<int>();
        popup.OnConfirmed += (sender, quantity) => confirmed.Add(quantity);

        // A price is weighed in its own currency: 2 buckyballs are more than 100 graphite.
        popup.SetPrice(new Currency(0, 2, 0));
        Assert.False(confirm.interactable);

        popup.SetPrice(new Currency(30, 0, 0));
        // The stepper starts at one, and two steps up make three, so the price reads 3 × 30 = 90,
        // which 100 covers; a third step makes 4 × 30 = 120, which it does not.
        popup.ShowNumberStepper(true);
        Assert.True(confirm.interactable);
        stepper.stepUpObject.GetComponent<Button>().onClick.Invoke();
        stepper.stepUpObject.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("90", price.text);
        Assert.True(confirm.interactable);
        stepper.stepUpObject.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("120", price.text);
        Assert.False(confirm.interactable);

        stepper.stepDownObject.GetComponent<Button>().onClick.Invoke();
        Assert.True(confirm.interactable);
        // Confirming now reports the stepper's quantity, three.
        confirm.onClick.Invoke();
        // Without the stepper the quantity is one.
        popup.ShowNumberStepper(false);
        confirm.onClick.Invoke();
        Assert.Equal(new[] { 3, 1 }, confirmed);
    }
}
