using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PlayerController : MonoBehaviour
{
	public RaceAsset race;
	public bool dead;
	public bool gameOver;
	public Sprite armorSprite;
	public Sprite helmSprite;
	public Sprite weaponSprite;
	public Sprite shieldSprite;

	public PhotonView PhotonView
	{
		get { return GetComponent<PhotonView>(); }
	}

	// The owner finds its controller through TagObject, and the network manager counts it.
	void Start()
	{
		PhotonView.owner.TagObject = this;
		GameController.instance.networkManager.AddPlayer(this);
	}

	public void InitCharacter(RaceAsset race)
	{
		this.race = race;
		dead = false;
		gameOver = false;
		// A start in a saved zone puts the player at its entry; in town it stays where it was made.
		Map map = GameController.instance.map;
		if (map.myCurrentZone != -1)
			transform.position = map.ZoneEntryPoint(map.myCurrentZone);
	}

	public void ReloadEquipmentFromSave()
	{
		GameController.instance.hud.inventory.Load();
	}

	// Equipment properties hold item ids; 0 is nothing.
	Sprite EquipmentSprite(string slot)
	{
		object id = PhotonView.owner.customProperties[slot];
		ItemAsset item = id == null ? null : GameController.instance.itemList.Item((int)id);
		return item == null ? null : item.sprite;
	}

	public void UpdateArmorSprite()
	{
		armorSprite = EquipmentSprite("body");
	}

	public void UpdateHelmSprite()
	{
		helmSprite = EquipmentSprite("helm");
	}

	public void UpdateWeaponSprite()
	{
		weaponSprite = EquipmentSprite("weap");
	}

	public void UpdateShieldSprite()
	{
		shieldSprite = EquipmentSprite("shield");
	}

	public void Suicide()
	{
		dead = true;
		PhotonNetwork.player.SetCustomProperties(new Hashtable { { "dead", 1 } });
	}

	[PunRPC]
	public void RPCGameOver()
	{
		gameOver = true;
		GameController.instance.hud.deathCountDown.EndCountDown();
	}

	public void TeleportToTown()
	{
		GameController.instance.town.Init();
		transform.position = GameController.instance.town.entry.position;
	}

	// No pet is summoned by these scripts, so there is none to send away.
	public void UnsummonPet(int pet, bool instant)
	{
	}
}
