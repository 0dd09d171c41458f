using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Holds item ids and their counts; each id takes one slot.
public class UI_Inventory : MonoBehaviour
{
	const string inventorySave = Definitions.m_CharacterSavePath + "&tag=inventory";

	public int slots = 8;
	public Dictionary<int, int> items = new Dictionary<int, int>();

	void Awake()
	{
		Load();
	}

	public void Load()
	{
		items = ES2.Exists(inventorySave) ? ES2.LoadDictionary<int, int>(inventorySave) : new Dictionary<int, int>();
	}

	public void Save()
	{
		ES2.Save<int, int>(items, inventorySave);
	}

	public bool EmptySlotsOver(int count)
	{
		return slots - items.Count >= count;
	}

	public bool AddToInventory(ItemAsset item, int quantity)
	{
		if (item == null || !items.ContainsKey(item.id) && !EmptySlotsOver(1))
			return false;
		items[item.id] = items.GetValueOrDefault(item.id) + quantity;
		return true;
	}

	public bool HaveItems(int id, int quantity)
	{
		return items.GetValueOrDefault(id) >= quantity;
	}

	public void RemoveItems(int id, int quantity)
	{
		items[id] = items.GetValueOrDefault(id) - quantity;
		if (items[id] <= 0)
			items.Remove(id);
	}
}
