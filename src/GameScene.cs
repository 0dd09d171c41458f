using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The game's scene in code, as the editor would save it: one object a component, with its references set. It registers itself as scene 0.
public static class GameScene
{
	public static void Load()
	{
		SceneManager.Register(0, Build);
		SceneManager.LoadScene(0);
	}

	static GameObject Make(string name, Transform parent = null, bool active = true)
	{
		GameObject g = new GameObject(name);
		if (parent != null)
			g.transform.SetParent(parent);
		g.SetActive(active);
		return g;
	}

	static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component, new()
	{
		return Make(name, parent, active).AddComponent<T>();
	}

	static TextMeshProUGUI Label(string key, Transform parent)
	{
		TextMeshProUGUI label = Add<TextMeshProUGUI>(key, parent);
		label.text = key;
		return label;
	}

	static IAPItemAssetList Shop(params IAPItemAsset[] entries)
	{
		IAPItemAssetList list = ScriptableObject.CreateInstance<IAPItemAssetList>();
		list.iap.AddRange(entries);
		return list;
	}

	static void Build()
	{
		GameObject drop = Resources.NewPrefab("Drop");
		drop.AddComponent<PhotonView>();
		drop.AddComponent<ItemDrop>();
		GameObject trap = Resources.NewPrefab("GunTrap");
		trap.AddComponent<PhotonView>();
		trap.AddComponent<GunTrap>();
		GameObject playerPrefab = Resources.NewPrefab("Player");
		playerPrefab.AddComponent<PhotonView>();
		playerPrefab.AddComponent<PlayerController>();

		ItemAsset arrow = new ItemAsset { id = 12, title = "Arrow", desc = "Shot by bows.", MeleeAttack = 3, Quantity = 20 };
		ItemAsset[] items =
		{
			new ItemAsset { id = 1, title = "Coin", desc = "The town's money.", prefab = drop, Quantity = 50 },
			new ItemAsset { id = 2, title = "Survival Token", desc = "Earned in survival.", Quantity = 2 },
			new ItemAsset { id = -199992, title = "Gem Box", desc = "A box of treasure.", gemPrice = 50 },
			new ItemAsset { id = 10, title = "Sword", desc = "A sharp blade.", prefab = drop, extraAtk = 2, MeleeAttack = 5, WeaponSpeed = 1.2f },
			new ItemAsset { id = 11, title = "Bow", desc = "Shoots arrows.", extraMagicAtk = 1, MeleeAttack = 2, WeaponSpeed = 0.8f, ammo = arrow },
			arrow,
			new ItemAsset { id = 13, title = "Helm", desc = "Guards the head.", extraHP = 5, extraDef = 2 },
			new ItemAsset { id = 14, title = "Armor", desc = "Guards the body.", extraHP = 10, extraDef = 4 },
			new ItemAsset { id = 15, title = "Shield", desc = "Blocks blows.", extraStam = 5, extraDef = 3 },
			new ItemAsset { id = 16, title = "Gun Trap", desc = "Shoots at enemies.", prefab = trap },
			new ItemAsset { id = 17, title = "Potion", desc = "Heals.", extraHP = 20, extraMP = 10, Quantity = 3 },
			new ItemAsset { id = 18, title = "Wood", desc = "For building.", prefab = drop, Quantity = 10 },
			new ItemAsset { id = 19, title = "Stone", desc = "For building.", Quantity = 5 }
		};
		ItemAssetList itemList = ScriptableObject.CreateInstance<ItemAssetList>();
		foreach (ItemAsset item in items)
		{
			item.name = item.title;
			item.sprite = new Sprite { name = item.title };
			itemList.items.Add(item);
		}

		GameController game = Add<GameController>("GameController");
		game.itemList = itemList;
		game.coinCurrency = itemList.Item(1);
		game.survivalCurrency = itemList.Item(2);
		game.playerPrefab = playerPrefab;
		game.hero = new Character { race = 0, nickname = "Hero" };
		game.networkManager = Add<NetworkManager>("NetworkManager");
		GameObject dropManager = Make("DropManager");
		dropManager.AddComponent<PhotonView>();
		game.dropManager = dropManager.AddComponent<DropManager>();
		GameObject server = Make("Server");
		server.AddComponent<PhotonView>();
		game.server = server.AddComponent<ServerController>();

		game.town = Add<TownController>("Town");
		game.town.entry = Make("Entry", game.town.transform).transform;
		game.town.entry.position = new Vector3(2, 1, 0);
		game.town.hostPortal = Add<HostPortal>("HostPortal", game.town.transform, false);
		game.map = Add<Map>("Map");
		game.map.townEntry = game.town.entry;
		ZoneAsset[] zoneAssets = { new ZoneAsset(), new ZoneAsset { survival = true }, new ZoneAsset { arena = true } };
		for (int i = 0; i < zoneAssets.Length; i++)
		{
			Zone zone = zoneAssets[i].survival ? Add<SurvivalZoneController>("Survival", game.map.transform) : Add<Zone>(zoneAssets[i].arena ? "Arena" : "Forest", game.map.transform);
			zone.zoneAsset = zoneAssets[i];
			zone.entryPoint = Make("Entry", zone.transform).transform;
			zone.entryPoint.position = new Vector3(10 * (i + 1), 0, 0);
		}

		game.time = Add<TimeController>("Time");
		game.background = Add<BackgroundController>("Background");
		game.sound = Add<SoundController>("Sound");
		game.goods = Add<GoodsController>("Goods");
		game.trade = Add<TradeController>("Trade");
		game.friends = Add<FriendsController>("Friends");
		game.lang = Add<LanguageController>("Language");
		game.pppp = Add<PPPP>("PPPP");
		game.social = Add<SocialController>("Social");

		HudController hud = Add<HudController>("HUD");
		game.hud = hud;
		Transform h = hud.transform;
		hud.menu = Add<UI_Menu>("Menu", h);
		Label("Single Player", hud.menu.transform);
		Label("Multiplayer", hud.menu.transform);
		Label("Shop", hud.menu.transform);
		hud.menu.friendsListButton = Label("Friends", hud.menu.transform).gameObject;
		hud.uiGems = Add<UI_Gems>("Gems", h);
		hud.uiGems.inGameGemCount = Add<Text>("GemCount", hud.uiGems.transform);
		hud.message = Add<UI_Message>("Message", h, false);
		hud.yesNoPrompt = Add<UI_YesNoPrompt>("YesNoPrompt", h, false);
		hud.inventory = Add<UI_Inventory>("Inventory", h);
		hud.charInfo = Add<UI_CharInfo>("CharInfo", h);
		hud.characterCreate = Add<UI_CharacterCreate>("CharacterCreate", h);
		hud.characterCreate.races = new[] { new RaceAsset { name = "Human" }, new RaceAsset { name = "Elf" } };
		hud.characterCreate.gemText = Add<Text>("Gems", hud.characterCreate.transform);
		hud.salePromo = Add<UI_SalePromo>("SalePromo", h, false);
		hud.playerList = Add<UI_PlayerList>("PlayerList", h);
		hud.playerIndicator = Add<UI_PlayerIndicator>("PlayerIndicator", h);
		hud.friendRequest = Add<UI_FriendRequest>("FriendRequest", h, false);
		hud.status = Add<UI_Status>("Status", h);
		hud.deathCountDown = Add<UI_DeathCountDown>("DeathCountDown", h, false);
		hud.gameHud = Make("GameHud", h, false);
		hud.loading = Make("Loading", h, false);
		hud.freeSpinButton = Make("FreeSpinButton", h, false);
		hud.disconnectButton = Make("DisconnectButton", h, false);

		UI_IAP shop = Add<UI_IAP>("Shop", h);
		hud.uiIap = shop;
		shop.alpha = Add<Image>("Alpha", shop.transform);
		shop.mainContainer = Make("Main", shop.transform);
		Transform main = shop.mainContainer.transform;
		GameObject Panel(string name, out Transform list)
		{
			GameObject panel = Make(name, main);
			list = Make("List", panel.transform).transform;
			return panel;
		}
		shop.gemsPanel = Panel("Gems", out shop.list);
		shop.cardsPanel = Panel("Equipment", out shop.equipItemiapList);
		shop.itemsPanel = Panel("Items", out shop.itemiapList);
		shop.helmPanel = Panel("Helms", out shop.helmItemiapList);
		shop.armorPanel = Panel("Armor", out shop.armorItemiapList);
		shop.shieldPanel = Panel("Shields", out shop.shieldItemiapList);
		shop.gemButton = Make("GemsTab", main);
		shop.cardButton = Make("EquipmentTab", main);
		shop.itemButton = Make("ItemsTab", main);
		shop.helmButton = Make("HelmsTab", main);
		shop.armorButton = Make("ArmorTab", main);
		shop.shieldButton = Make("ShieldsTab", main);
		shop.confirmPanel = Make("Confirm", main);
		Transform confirm = shop.confirmPanel.transform;
		shop.confirmTitle = Add<TextMeshProUGUI>("Title", confirm);
		shop.confirmDesc = Add<TextMeshProUGUI>("Desc", confirm);
		shop.confirmStats_Dmg = Add<TextMeshProUGUI>("Atk", confirm);
		shop.confirmStats_Def = Add<TextMeshProUGUI>("Def", confirm);
		shop.confirmStats_MATk = Add<TextMeshProUGUI>("MAtk", confirm);
		shop.confirmStats_Hp = Add<TextMeshProUGUI>("Hp", confirm);
		shop.confirmStats_Mp = Add<TextMeshProUGUI>("Mp", confirm);
		shop.confirmStats_Sta = Add<TextMeshProUGUI>("Sta", confirm);
		shop.confirmButton = Add<Button>("Buy", confirm);

		GameObject gemRow = Resources.NewPrefab("GemRow");
		UI_IAPButton gems = gemRow.AddComponent<UI_IAPButton>();
		gems.image = Add<Image>("Image", gemRow.transform);
		gems.gems2 = new[] { Make("Gem1", gemRow.transform), Make("Gem2", gemRow.transform) };
		gems.gems3 = new[] { Make("Gem3", gemRow.transform), Make("Gem4", gemRow.transform) };
		gems.bgImage = Add<Image>("Highlight", gemRow.transform);
		gems.bg = gems.bgImage.gameObject;
		gems.price = Add<Text>("Price", gemRow.transform);
		gems.desc = Add<TextMeshProUGUI>("Desc", gemRow.transform);
		shop.prefab = gemRow;

		GameObject itemRow = Resources.NewPrefab("ItemRow");
		UI_IAPItemButton row = itemRow.AddComponent<UI_IAPItemButton>();
		GameObject equipmentRow = Resources.NewPrefab("EquipmentRow");
		UI_IAPEquipmentItemButton equipment = equipmentRow.AddComponent<UI_IAPEquipmentItemButton>();
		foreach (UI_IAPItemButton button in new[] { row, equipment })
		{
			Transform t = button.transform;
			button.image = Add<Image>("Image", t);
			button.bg = Make("Highlight", t, false);
			button.price = Add<TextMeshProUGUI>("Price", t);
			button.desc = Add<TextMeshProUGUI>("Desc", t);
			button.title = Add<TextMeshProUGUI>("Title", t);
		}
		equipment.hpText = Add<TextMeshProUGUI>("Hp", equipmentRow.transform);
		equipment.mpText = Add<TextMeshProUGUI>("Mp", equipmentRow.transform);
		equipment.staText = Add<TextMeshProUGUI>("Sta", equipmentRow.transform);
		equipment.atkText = Add<TextMeshProUGUI>("Atk", equipmentRow.transform);
		equipment.matkText = Add<TextMeshProUGUI>("MAtk", equipmentRow.transform);
		equipment.defText = Add<TextMeshProUGUI>("Def", equipmentRow.transform);
		equipment.spdText = Add<TextMeshProUGUI>("Spd", equipmentRow.transform);
		shop.itemiapPrefab = itemRow;
		shop.equipItemiapPrefab = shop.helmItemiapPrefab = shop.armorItemiapPrefab = shop.shieldItemiapPrefab = equipmentRow;

		shop.itemiap = Shop(new IAPItemAsset { item = itemList.Item(17), gemCost = 5, quantity = 3 }, new IAPItemAsset { item = itemList.Item(18), coinCost = 20, quantity = 10 }, new IAPItemAsset { item = itemList.Item(19), survivalCost = 3, quantity = 5 });
		shop.equipItemiap = Shop(new IAPItemAsset { item = itemList.Item(10), gemCost = 30 }, new IAPItemAsset { item = itemList.Item(11), gemCost = 40 });
		shop.helmItemiap = Shop(new IAPItemAsset { item = itemList.Item(13), coinCost = 100 });
		shop.armorItemiap = Shop(new IAPItemAsset { item = itemList.Item(14), survivalCost = 5 });
		shop.shieldItemiap = Shop(new IAPItemAsset { item = itemList.Item(15), gemCost = 25 });

		UI_GiftSpinner spinner = Add<UI_GiftSpinner>("GiftSpinner", h);
		hud.giftSpinner = spinner;
		spinner.mainContainer = Make("Main", spinner.transform);
		spinner.spinner = Make("Wheel", spinner.mainContainer.transform).transform;
		spinner.giftImages = Enumerable.Range(0, 12).Select(i => Add<Image>("Gift" + i, spinner.spinner)).ToArray();
		spinner.giftContainers = spinner.giftImages.Select(i => i.transform).ToArray();
		spinner.spinButton = Make("Spin", spinner.mainContainer.transform);
		spinner.watchAdSpinButton = Make("WatchAd", spinner.mainContainer.transform);
		ItemAsset[] Gifts(params int[] ids) => ids.Select(itemList.Item).ToArray();
		spinner.gifts1 = Gifts(1, 17, 18, 19, 1, 12, 18, 2, 1, 17, 19, 10);
		spinner.gifts2 = Gifts(1, 18, 1, 19, 17, 1, 2, 18, 1, 19, 13, 17);
		spinner.gifts3 = Gifts(17, 1, 12, 1, 18, 19, 1, 2, 17, 1, 18, 14);
		spinner.gifts4 = Gifts(1, 19, 18, 17, 1, 2, 12, 1, 19, 18, 15, 1);
	}
}
