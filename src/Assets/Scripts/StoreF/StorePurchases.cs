/*
 * Serializable list of store products; StoreFactory fills one sorted by displayOrder.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StorePurchases
{
	public List<StorePurchase> purchases = new List<StorePurchase>();
}
