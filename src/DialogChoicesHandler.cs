/*
 * Backs one dialog choice button: assigning SODialog fills in its icon and localized text, and a
 * click raises OnChoicesButtonClicked with that dialog's next dialog.
 */
using UnityEngine;
using TMPro;
using SmartLocalization;

public class DialogChoicesHandler : MonoBehaviour {
    private SODialog soDialog;

    public GameObject choicesIcon;
    public GameObject choicesText;

    public delegate void ChoicesButtonDelegate(DialogChoicesHandler sender, SODialog nextDialog);

    public event ChoicesButtonDelegate OnChoicesButtonClicked;

    public SODialog SODialog {
        get { return soDialog; }
        // Expects a non-null dialog, because its action and its text are read as soon as it is
        // assigned.
        set {
            soDialog = value;
            choicesIcon.GetComponent<DialogChoicesIconViewer>().SetType(soDialog.dialogAction);
            choicesText.GetComponent<TextMeshProUGUI>().text = LanguageManager.Instance.GetTextValue(soDialog.dialogText);
        }
    }

    void Awake()
    {
        gameObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(ChoicesButtonOnClick);
    }

    public void ChoicesButtonOnClick()
    {
        // With no subscriber, the click does nothing.
        if (OnChoicesButtonClicked != null)
        {
            OnChoicesButtonClicked(this, soDialog.nextDialog);
        }
    }
}
