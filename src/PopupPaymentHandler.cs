/*
 * Runs a purchase popup. A unit price and currency are set, and an optional number stepper picks a
 * quantity. Each change recomputes the total, shows it, and enables confirm only when
 * CurrencyController reports it affordable. Confirm raises OnConfirmed with the popup object and
 * the quantity, and close destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;



public class PopupPaymentHandler : MonoBehaviour {

	public GameObject detailText;
	public GameObject closeButton;
	public GameObject confirmButton;
	public GameObject numberStepper;
	public GameObject currencyPriceText;
	public GameObject currencyIcon;
	public GameObject OwnedObject;

	private PopUpType popUpType;
	private PaymentCurrencyType currencyType;
	private int singlePrice;

	public delegate void PopupPaymentHandlerDelegate(GameObject sender, int itemQuantity);
	public event PopupPaymentHandlerDelegate OnConfirmed;

	void Awake()
	{
		closeButton.GetComponent<Button> ().onClick.AddListener (Destroy);
		confirmButton.GetComponent<Button> ().onClick.AddListener (Confirmed);
		numberStepper.GetComponent<NumberStepperHandler> ().OnValueChanged += HandleOnValueChanged;
		// Starts at 1 to match the single-unit total that SetPrice shows.
		numberStepper.GetComponent<NumberStepperHandler> ().StepValue = 1;
	}

	void Confirmed()
	{
		// With the stepper hidden the quantity is always 1, whatever StepValue holds.
		int value = 1;

		if (numberStepper.activeSelf) {
			value = numberStepper.GetComponent<NumberStepperHandler> ().StepValue;
		}

		if (OnConfirmed != null) {
			OnConfirmed (gameObject, value);
		}
	}

	void HandleOnValueChanged (NumberStepperHandler sender, int amountValue)
	{
		// Total is unit price times quantity, e.g. 150 × 3 = 450.
		int priceToPay = singlePrice * amountValue;

		SetPriceText (priceToPay);
		confirmButton.GetComponent<Button> ().interactable = IsAffordToPay (priceToPay);
	}

	private bool IsAffordToPay (int priceToPay)
	{
		// The price goes into the argument position for its currency. Any other currency type
		// counts as unaffordable and disables confirm.
		switch (currencyType) {
		case PaymentCurrencyType.Graphite:
			return CurrencyController.shared ().IsAffordable (priceToPay, 0 ,0);
		case PaymentCurrencyType.Buckyball:
			return CurrencyController.shared ().IsAffordable (0, priceToPay, 0);
		case PaymentCurrencyType.Diamond:
			return CurrencyController.shared ().IsAffordable (0, 0, priceToPay);
		default:
			return false;
		}
	}

	public void SetPrice(int price, PaymentCurrencyType type)
	{
		currencyType = type;
		currencyIcon.GetComponent<CurrencyIconViewer> ().SetType (currencyType);
		singlePrice = price;
		// Refreshes the price text and confirm state for a quantity of 1. The null sender is not
		// read.
		HandleOnValueChanged (null, 1);
	}

	public void SetPrice(Currency price)
	{
		// SplitCurrency gives a pair with the currency type as Key and the amount as Value.
		SetPrice (price.SplitCurrency().Value, price.SplitCurrency().Key);
	}

	private void SetPriceText(int priceToPay)
	{
		currencyPriceText.GetComponent<Text> ().text = priceToPay.ToString();
	}

	public void SetButtonType(ItemButtonType type)
	{
		confirmButton.GetComponent<ItemContentButton> ().SetButton (type);
	}

	public void SetDetailText(string text)
	{
		detailText.GetComponent<Text> ().text = text;
	}

	public void ShowNumberStepper(bool show)
	{
		numberStepper.SetActive (show);

	}

	public void SetNumberStepperThreshold(int min, int max)
	{
		numberStepper.GetComponent<NumberStepperHandler>().SetNumberStepperThreshold(min, max);
	}

	public void SetOwnedValue(int owned){
		OwnedObject.SetActive (true);

		OwnedObject.GetComponent<Text> ().text = "Owned : " + owned.ToString ();
	}

	public void Destroy()
	{
		Object.Destroy (gameObject);
	}
}
