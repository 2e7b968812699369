/*
 * Holds a buy price and derives the sell price as a tenth of it.
 */
using UnityEngine;

[System.Serializable]
public class Tradeable
{
	public Currency buyPrice;

	public Currency sellPrice
	{
		get
		{
			// Recomputed on each read and rounded up, so a buy price of 105 sells for 11.
			return this.buyPrice * 0.1f;
		}
	}
	
	public bool isSaleable
	{
		get
		{
			return this.sellPrice.graphite >= 0 || this.sellPrice.buckyballs >= 0 || this.sellPrice.diamonds >= 0;
		}
	}
	
	public bool isBoughtable
	{
		get
		{
			return this.buyPrice.graphite >= 0 || this.buyPrice.buckyballs >= 0 || this.buyPrice.diamonds >= 0;
		}
	}
}
