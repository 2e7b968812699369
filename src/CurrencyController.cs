using Alriria.Core;

/// <summary>
/// The player's money. Like the other controllers it works on its own copy until Save() hands it
/// to GameManager. Every change makes a new Currency, so viewers holding the old one see the
/// change.
/// </summary>
public class CurrencyController : Singleton<CurrencyController>
{
    private Currency playerCurrency;

    public CurrencyController()
    {
        Reset();
    }

    public void Reset()
    {
        Load();
    }

    public void Load()
    {
        playerCurrency = GameManager.shared().GameCurrency;
        if (playerCurrency == null)
        {
            playerCurrency = new Currency();
        }
    }

    public void Save()
    {
        GameManager.shared().GameCurrency = playerCurrency;
    }

    public Currency PlayerCurrency
    {
        get { return playerCurrency; }
    }

    public void AddMoney(Currency pCurrency, bool autoSave = false)
    {
        playerCurrency = playerCurrency + pCurrency;
        AchievementController.TriggerCurrencyInTotal_Incremental(pCurrency.Aggregate);

        if (autoSave)
        {
            Save();
        }
    }

    public void AddMoney(int pGraphite, int pBuckyballs, int pDiamonds)
    {
        AddMoney(new Currency(pGraphite, pBuckyballs, pDiamonds));
    }

    /// <summary>
    /// Returns false and takes nothing when the player cannot afford the price.
    /// </summary>
    public bool PayMoney(Currency pCurrency, bool autoSave = false)
    {
        if (!IsAffordable(pCurrency))
        {
            return false;
        }
        playerCurrency = playerCurrency - pCurrency;

        if (autoSave)
        {
            Save();
        }
        return true;
    }

    public bool IsAffordable(Currency pCurrency)
    {
        return playerCurrency >= pCurrency;
    }

    public bool IsAffordable(int pGraphite, int pBuckyballs, int pDiamonds)
    {
        return IsAffordable(new Currency(pGraphite, pBuckyballs, pDiamonds));
    }

    public override string ToString()
    {
        return "---CURRENCY---\n" + playerCurrency.ToString() + "\n";
    }

    public string ToJsonString()
    {
        return JsonConverter.ToJsonString("currency", playerCurrency);
    }

    public void ImportData(Currency currency)
    {
        playerCurrency = currency ?? new Currency();
    }
}
