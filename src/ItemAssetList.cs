using System.Collections.Generic;
using UnityEngine;

public class ItemAssetList : ScriptableObject
{
	public List<ItemAsset> items = new List<ItemAsset>();

	public ItemAsset Item(int id)
	{
		return items.Find(i => i.id == id);
	}
}
