/*
 * Writes the three amounts of a Currency into the Text found on or under each of three assigned
 * objects, once every physics step. When flagged as the player's currency, it follows the player
 * currency held by CurrencyController and re-reads it whenever the held value no longer equals it.
 */
using UnityEngine;
using Alriria.Core;
using UnityEngine.UI;

public class CurrencyViewer : MonoBehaviour {
    public bool isPlayerCurrency;

    public Currency coins;

    public GameObject graphiteGameObject;
    public GameObject buckyballGameObject;
    public GameObject diamondGameObject;

    private Text graphiteText;
    private Text buckyballText;
    private Text diamondText;

    void Awake() {
        if (isPlayerCurrency) {
            coins = Singleton<CurrencyController>.shared().PlayerCurrency;
        }
        graphiteText = graphiteGameObject.GetComponentInChildren<Text>();
        buckyballText = buckyballGameObject.GetComponentInChildren<Text>();
        diamondText = diamondGameObject.GetComponentInChildren<Text>();
    }

    /// <summary>
    /// All three labels are rewritten every fixed step, so changes to coins appear without any
    /// explicit refresh call.
    /// </summary>
    void FixedUpdate() {
        if (isPlayerCurrency && coins != Singleton<CurrencyController>.shared().PlayerCurrency)
        {
            coins = Singleton<CurrencyController>.shared().PlayerCurrency;
        }
        graphiteText.text = coins.graphite.ToString();
        buckyballText.text = coins.buckyballs.ToString();
        diamondText.text = coins.diamonds.ToString();
    }
}
