/*
 * Plays UI sound effects for the Button on this object through the shared AudioController, when
 * one exists. The click clip plays from a listener added in Start, and the hover clip plays on
 * pointer enter. Hover sound starts off and click sound starts on, and this class never changes
 * either flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Alriria.Core;
using UnityEngine.UI;

public class AudioForButton : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler
{
    private bool hoverSoundEnabled = false;
    private bool clickSoundEnabled = true;
	private AudioClip click;
    private AudioClip hover;
    private Button button;

    public void Awake()
    {
        click = Resources.Load<AudioClip>("SFX/UI/mouseclick");
        hover = Resources.Load<AudioClip>("SFX/UI/mouseover");

        button = GetComponent<Button>();
    }

    public void Start()
    {
        // The listener is added in Start, not Awake, because Awake has already cached the Button
        // by the time Start runs.
        button.onClick.AddListener(() => { clickSound(); });
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!hoverSoundEnabled)
            return;

        if (SingletonMonoBehaviour<AudioController>.shared() != null)
        {
            SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(hover, Vector3.zero);
        }
    }

    private void clickSound()
    {
        if (!clickSoundEnabled)
            return;

        if (SingletonMonoBehaviour<AudioController>.shared() != null)
        {
            SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(click, Vector3.zero);
        }
    }
}
