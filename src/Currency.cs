/*
 * Represents money in three denominations, where 100 graphite make a buckyball and 100 buckyballs
 * make a diamond. Every operator works on Aggregate, the total in graphite units. Results are
 * built through Currency(int), whose setter clamps the total to 0..999999 and splits it back into
 * denominations, so subtracting a larger price gives zero rather than a negative amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SmartLocalization;

[System.Serializable]
public class Currency
{
    /// <summary>
    /// Caps the aggregate at 999999, which is 99 of each denomination.
    /// </summary>
    public const int MAX_CURRENCY = 999999;
    public const int MIN_CURRENCY = 0;

    public int graphite;
    public int buckyballs;
    public int diamonds;

    public Currency()
    {
        this.graphite = 0;
        this.buckyballs = 0;
        this.diamonds = 0;
    }
    /// <summary>
    /// Each part is clamped on its own, so a part may exceed 99 until RecalculateCurrency
    /// normalises it.
    /// </summary>
    public Currency(int pGraphite, int pBuckyballs, int pDiamonds)
    {
        this.graphite = Mathf.Clamp(pGraphite, MIN_CURRENCY, MAX_CURRENCY);
        this.buckyballs = Mathf.Clamp(pBuckyballs, MIN_CURRENCY, MAX_CURRENCY);
        this.diamonds = Mathf.Clamp(pDiamonds, MIN_CURRENCY, MAX_CURRENCY);
    }

    public Currency(int aggregate)
    {
        this.Aggregate = aggregate;
    }

    public int Aggregate
    {
        get
        {
            // For example, 1 diamond, 23 buckyballs and 45 graphite give 12345.
            int aggregate = this.graphite + (100 * this.buckyballs) + (10000 * this.diamonds);
            return aggregate;
        }
        set
        {
            // Splits by repeated division by 100, so 12345 becomes 45 graphite, 23 buckyballs and
            // 1 diamond. A value of -50 becomes all zeros, and 2000000 becomes 99 of each.
            var val = Mathf.Clamp(value, MIN_CURRENCY, MAX_CURRENCY);
            this.graphite = (int)(val % 100);
            val = val / 100;
            this.buckyballs = (int)(val % 100);
            val = val / 100;
            this.diamonds = (int)(val % 100);
            val = val / 100;
        }
    }

    public void RecalculateCurrency()
    {
        // Reassigning the aggregate carries overflow upward, so 150 graphite becomes 1 buckyball
        // and 50 graphite.
        this.Aggregate = this.Aggregate;
    }

    public override string ToString()
    {
        string str = string.Empty;
        // Largest denomination comes first, as in "1D / 23B / 45G ".
        str += diamonds.ToString() + "D / ";
        str += buckyballs.ToString() + "B / ";
        str += graphite.ToString() + "G ";
        return str;
    }
	
    /// <summary>
    /// Returns only the first non-zero denomination, checked from graphite upward, so 0G 3B 1D
    /// yields (Buckyball, 3) and drops the diamond. All zeros yield (Graphite, 0).
    /// </summary>
    public KeyValuePair<PaymentCurrencyType, int> SplitCurrency()
    {
        if (this.graphite > 0)
            return new KeyValuePair<PaymentCurrencyType, int>(PaymentCurrencyType.Graphite, this.graphite);
        if (this.buckyballs > 0)
            return new KeyValuePair<PaymentCurrencyType, int>(PaymentCurrencyType.Buckyball, this.buckyballs);
        if (this.diamonds > 0)
            return new KeyValuePair<PaymentCurrencyType, int>(PaymentCurrencyType.Diamond, this.diamonds);

        return new KeyValuePair<PaymentCurrencyType, int>(PaymentCurrencyType.Graphite, 0);
    }
    public static Currency operator -(Currency pCurrentPrice, Currency pPrice)
    {
        int val = pCurrentPrice.Aggregate - pPrice.Aggregate;

        return new Currency(val);
    }
    public static Currency operator +(Currency pCurrentPrice, Currency pPrice)
    {
        int val = pCurrentPrice.Aggregate + pPrice.Aggregate;

        return new Currency(val);
    }
    public static Currency operator *(Currency pCurrentPrice, int amount)
    {
        int val = pCurrentPrice.Aggregate * amount;

        return new Currency(val);
    }
    public static Currency operator *(Currency pCurrentPrice, float amount)
    {
        // Rounds up, so an aggregate of 105 times 0.1 gives 11.
        int val = Mathf.CeilToInt(pCurrentPrice.Aggregate * amount);

        return new Currency(val);
    }
    public static float operator /(Currency pCurrentPrice, Currency pItemPrice)
    {
        // Gives a plain ratio of totals, so 500 over 200 gives 2.5.
        float val = (float)pCurrentPrice.Aggregate / (float)pItemPrice.Aggregate;

        return val;
    }
    public static Currency operator /(Currency pCurrentPrice, float amount)
    {
        // Truncates toward zero, so 105 divided by 2.0 gives 52.
        int val = (int)(pCurrentPrice.Aggregate / amount);

        return new Currency(val);
    }
    public static Currency operator /(Currency pCurrentPrice, int amount)
    {
        int val = pCurrentPrice.Aggregate / amount;

        return new Currency(val);
    }
    public static bool operator >(Currency pCurrentPrice, Currency pPrice)
    {
        return pCurrentPrice.Aggregate > pPrice.Aggregate;
    }
    public static bool operator >=(Currency pCurrentPrice, Currency pPrice)
    {
        return pCurrentPrice.Aggregate >= pPrice.Aggregate;
    }
    public static bool operator <(Currency pCurrentPrice, Currency pPrice)
    {
        return pCurrentPrice.Aggregate < pPrice.Aggregate;
    }
    public static bool operator <=(Currency pCurrentPrice, Currency pPrice)
    {
        return pCurrentPrice.Aggregate <= pPrice.Aggregate;
    }
}
