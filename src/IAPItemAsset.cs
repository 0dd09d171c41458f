using System;

[Serializable]
public class IAPItemAsset
{
	public ItemAsset item;
	public int gemCost;
	public int coinCost;
	public int survivalCost;
	public int quantity = 1;
}
