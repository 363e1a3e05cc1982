/*
 * One store product: its SKU, the RC and LM it grants, price, display texts, sale labels and
 * displayOrder, which sets its place in the list.
 */
using System;

[Serializable]
public class StorePurchase
{
	public string itemIndex;	//store SKU
	public string itemIndexShort;
	public int itemCost;
	public int itemRC;
	public int itemLM;
	public string itemName;
	public string itemDesc;
	public string itemSprite;
	public string formattedPrice;
	public bool onSale;
	public string smallSaleLabel;
	public string bigSaleLabel;
	public int displayOrder;

	public string ItemDesc
	{
		get { return itemDesc; }
	}
}
