/*
 * Shows one save slot in the main menu and switches between a new-game panel and a load-game panel
 * that lists area, level and timestamp. A tap on the delete button raises onDeleteSlotSelected;
 * the slot raises onSlotSelected from the second tap on. The listener decides what either event
 * does. slotIndex is assigned by the owning panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SaveGameSlot : MonoBehaviour
{

    public delegate void SaveGameSlotDelegate(SaveGameSlot sender);
    public event SaveGameSlotDelegate onDeleteSlotSelected, onSlotSelected;
    public int slotIndex;
    public Button gameButton;

    [Header("Icons")]
    public Sprite campungkuSprite;
    public Sprite reactaSprite;
    public Sprite subrosaSprite;

    [Header("Materials")]
    public Material selectedFontMaterial;
    public Material normalFontMaterial;

    [Header("New Game")]
    public GameObject newGamePanel;
    public TextMeshProUGUI newGameText;

    [Header("Load Game")]
    public GameObject loadGamePanel;
    public TextMeshProUGUI areaText;
    public TextMeshProUGUI dateTimeText;
    public Button deleteButton;
    public Image areaImage;

    /// <summary>
    /// Reset whenever selection changes or delete is tapped, so opening a slot takes two taps
    /// counted from that point.
    /// </summary>
    int tapCount = 0;

    private bool _hasSaveGame;
    public bool hasSaveGame
    {
        get
        {
            return _hasSaveGame;
        }
        set
        {
            this._hasSaveGame = value;
            this.loadGamePanel.SetActive(_hasSaveGame);
            this.newGamePanel.SetActive(!_hasSaveGame);
        }
    }

	void Awake ()
    {
        // Sets the backing field without touching the panels, so they keep their scene state until
        // hasSaveGame is assigned.
        this._hasSaveGame = false;
	}

    public void reset()
    {
        this.hasSaveGame = false;
        areaText.text = string.Empty;
        areaImage.sprite = null;
        dateTimeText.text = string.Empty;
    }

    public void set(AreaType areaType, string level, string datetime)
    {
        this.hasSaveGame = true;
        switch(areaType)
        {
            case AreaType.Campungku:
                areaText.text = "Camp Ungku";
                areaImage.sprite = campungkuSprite;
                break;
            case AreaType.Reacta:
                areaText.text = "Reac Ta";
                areaImage.sprite = reactaSprite;
                break;
            case AreaType.Subrosa:
                areaText.text = "Subrosa";
                areaImage.sprite = subrosaSprite;
                break;
            // Any other area is shown as Camp Ungku.
            default:
                areaText.text = "Camp Ungku";
                areaImage.sprite = campungkuSprite;
                break;
        }
        // For example, Reacta at level "7" reads "Reac Ta | Lvl: 7".
        areaText.text += " | Lvl: " + level;
        dateTimeText.text = datetime;
    }

    public void onSelected(bool isSelected)
    {
        tapCount = 0;

        // The game button is visible only on the selected slot.
        this.gameButton.gameObject.SetActive(isSelected);

        Material fontMaterial = isSelected ? selectedFontMaterial : normalFontMaterial;
        this.newGameText.fontMaterial = fontMaterial;
        this.areaText.fontMaterial = fontMaterial;
        this.dateTimeText.fontMaterial = fontMaterial;
    }

    public void onSaveGameDeleteTapped()
    {
        tapCount = 0;
        if (onDeleteSlotSelected != null)
            this.onDeleteSlotSelected(this);
    }

    public void onSlotTapped()
    {
        tapCount++;
        // The count keeps rising past 2, so each further tap raises onSlotSelected again until
        // tapCount is reset.
        if (tapCount >= 2)
        {
            if (onSlotSelected != null)
                this.onSlotSelected(this);
        }
    }
}
