/*
 * Serializable object that holds a list of item assets for a shop.
 */
using System.Collections.Generic;
using System;
using Alriria.Core;

[Serializable]
public class SOShopItems : BaseObject {

	public List<SOItem> itemList;

}
