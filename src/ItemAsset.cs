using UnityEngine;

public class ItemAsset : ScriptableObject
{
	public int id;
	public string title;
	public string desc;
	public int gemPrice;
	public GameObject prefab;
	public Sprite sprite;
	public Sfx lootSound = Sfx.loot;
	public int Quantity = 1;

	public int extraHP;
	public int extraMP;
	public int extraStam;
	public int extraAtk;
	public int extraMagicAtk;
	public int extraDef;
	public int MeleeAttack;
	public float WeaponSpeed;

	// The ammo that a ranged weapon shoots; it is also what the shop adds with it.
	public ItemAsset ammo;

	public ItemAsset ammoLookup
	{
		get { return ammo; }
	}

	public string Title
	{
		get { return GameController.instance.lang.Translate(title); }
	}

	public string Desc
	{
		get { return GameController.instance.lang.Translate(desc); }
	}
}
