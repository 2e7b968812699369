/*
 * Drives one combatant's turn gauge. On each unpaused frame it advances currTime by the creature's
 * Speed, mirrors the value onto the Slider and raises BattleTimeObject_OnUpdate. ResetTimeValue
 * puts the gauge back to zero and stops the avatar blink that SetBlingking toggles through the
 * icon's Animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleTimeObject : MonoBehaviour {
    public float waitingTimeCounter;
    public float actionTimeCounter;
    public float currTime;
    public float maxTime = 0;
    public BaseCreatureModel statistic;
    public BattleObject battleObjectDelegate;

    bool isBlinking = false;

    public Slider timeSlider
    {
        get
        {
            return GetComponent<Slider>();
        }
    }

    public delegate void BattleTimeObjectDelegate(GameObject sender, float percentage);
    public event BattleTimeObjectDelegate BattleTimeObject_OnUpdate;
    // Use this for initialization
    void Start () {
        maxTime = timeSlider.maxValue;
        isBlinking = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (battleObjectDelegate.getIsPause())
        {
            return;
        }

        updateTime();

        // Listeners receive currTime divided by 100, whatever maxTime the slider has.
        if (BattleTimeObject_OnUpdate != null)
        {
            BattleTimeObject_OnUpdate(gameObject, currTime / 100f);
        }
    }

    public void setAvatarIcon(Sprite avatarIcon)
    {
        transform.FindChild("Handle").FindChild("AvatarIcon").GetComponent<Image>().sprite = avatarIcon;
    }
    /// <summary>
    /// Adds 100/Speed per second, so the gauge climbs 100 points in Speed seconds, e.g. Speed 5
    /// gives 20 per second. Once currTime reaches maxTime, the value is set to 100.
    /// </summary>
    public void updateTime()
    {
        float finalValue = 0;
        
        if (currTime < maxTime)
        {
            finalValue = currTime + ((100f / statistic.Speed) * Time.deltaTime);
        }
       
        if (currTime >= maxTime)
        {
            finalValue = 100;
        }

        setTimeValue(finalValue);
    }

    public void ResetTimeValue()
    {
        SetBlingking(false);
        setTimeValue(0);
    }

    public void setTimeValue(float newValue)
    {
        currTime = newValue;
        timeSlider.value = currTime;
    }

    public void SetBlingking(bool blinking)
    {
        Transform transAvatar = transform.FindChild("Handle").FindChild("AvatarIcon");
        if (isBlinking == blinking || transAvatar.GetComponent<Animator>() == null || transAvatar.GetComponent<Image>() == null)
        {
            return;
        }
        isBlinking = blinking;
        if(isBlinking)
        {
            transAvatar.GetComponent<Animator>().enabled = true;
        }
        else
        {
            // Turning the Image back on keeps the icon visible whatever state the stopped
            // animation left it in.
            transAvatar.GetComponent<Animator>().enabled = false;
            transAvatar.GetComponent<Image>().enabled = true;
        }
        
    }
}
