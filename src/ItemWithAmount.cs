/*
 * Pairs an item with a name and quantity; the subclass adds a chance value.
 */
using System;

[Serializable]
public class ItemWithAmount
{
    public string name;
    public SOItem item;
    public int qty;
}

[Serializable]
public class ItemWithAmountAndChances : ItemWithAmount
{
	public float chances;
}
