/*
 * Exercises the offline game: starting single player in town or in a saved zone, saving and cloud
 * sync flags, reset and restart, store links, suicide and back-to-town, cheat flags that persist
 * between launches, and zone lookup. It also checks where drops and traps land offline compared
 * with inside an online room.
 */
using Xunit;

public class SinglePlayerTests
{
	[Fact]
	public void SingleplayerStartsTheGameInTown()
	{
		string output = Host.Check("GameController.Playing = False", "NetworkManager.Singleplayer", "! Analytics Game Game=offline", "GameController.Playing = True", "Map.myCurrentZone = -1",
			"HudController.gameHud.activeSelf = True", "GameController.player.transform.position = (2.0, 1.0, 0.0)", "GameController.player.race = Human (RaceAsset)", "NetworkManager.Singleplayer");
		// Singleplayer is called twice, but only one game-start event may be logged, so the second
		// call must not start the game again.
		Assert.Single(output.Split('\n'), l => l.StartsWith("Analytics Game"));
	}

	[Fact]
	public void ASavedZoneIsEnteredAndAFlaggedPlayerIsLoggedApart()
	{
		string folder = Host.Folder();
		// Zone#2 puts the player at (20.0, 0.0, 0.0), the entry point of zone index 1, so a zone
		// shown as #n has index n - 1.
		Host.CheckIn(folder, "GameController.Hack", "! Analytics WTF_New2 Type=ScoreHacker", "NetworkManager.Singleplayer", "! Analytics Game Game=hacker_offline", "Zone#2.Init",
			"GameController.player.transform.position = (20.0, 0.0, 0.0)");
		// The relaunch in this folder resumes in saved zone 1 at its entry point, and BackToTown
		// clears the saved zone for the next launch.
		Host.CheckIn(folder, "NetworkManager.Singleplayer", "Map.myCurrentZone = 1", "GameController.player.transform.position = (20.0, 0.0, 0.0)", "GameController.BackToTown");
		Host.CheckIn(folder, "NetworkManager.Singleplayer", "Map.myCurrentZone = -1", "GameController.player.transform.position = (2.0, 1.0, 0.0)");
	}

	[Fact]
	public void SavingKeepsTheInventoryOnlyWhileAPlayerExists()
	{
		// Save before a player exists writes no inventory tag, while SaveNoSync after Singleplayer
		// does. Only the later Save tries the cloud, so SaveNoSync is expected not to log a cloud
		// save.
		string output = Host.Check("UI_Inventory.AddToInventory 17 1", "GameController.Save", "ES2.Exists character.es?&tag=inventory = False", "NetworkManager.Singleplayer", "GameController.SaveNoSync",
			"ES2.Exists character.es?&tag=inventory = True", "GameController.Save", "! SaveToCloud: no account is signed in", "GameController.RequireSync true", "GameController.NeedSync = True",
			"GameController.RequireSync false", "GameController.NeedSync = False");
		// Exactly one cloud-save line is allowed, the one from the final Save.
		Assert.Single(output.Split('\n'), l => l.StartsWith("SaveToCloud"));
	}

	[Fact]
	public void ResetGoesBackToTheMenuAndRestartBuildsTheSceneAgain()
	{
		// Reset clears play, the player, spawned objects, the current zone and zone enemies, so
		// the dropped item no longer exists and reading it throws. Restart logs the start event
		// again and comes back to the menu without the game HUD.
		Host.Check("NetworkManager.Singleplayer", "Zone#1.Init", "DropManager.DropItem 0,0,0 1 1 18 2 0", "Map.spawned.Count = 1", "GameController.Reset", "GameController.Playing = False",
			"GameController.player = null", "Map.spawned.Count = 0", "Map.myCurrentZone = -1", "Zone#1.enemiesActive = False", "ItemDrop.quantity", "! Exception: ArgumentException: no live ItemDrop",
			"GameController.Restart", "! Analytics Success Success=com.example.survival", "GameController.Playing = False", "HudController.gameHud.activeSelf = False");
	}

	[Fact]
	public void RateAndUpdateOpenTheStorePage()
	{
		// Rate and UpdateNow each log their own click and are expected to open the same store
		// page.
		Host.Check("GameController.Rate", "! Analytics Click Click=Rate", "! OpenURL ms-windows-store://pdp/?ProductId=YOUR_PRODUCT_ID",
			"GameController.UpdateNow", "! Analytics Click Click=UpdateVersionCheck", "! OpenURL ms-windows-store://pdp/?ProductId=YOUR_PRODUCT_ID");
	}

	[Fact]
	public void SuicideAsksOnlyInAZoneAndBackToTownSavesAndLeavesIt()
	{
		// Outside a zone Suicide shows no prompt. Inside Zone#3 it asks first, and Yes kills the
		// player, after which BackToTown saves and returns to the town start point.
		Host.Check("NetworkManager.Singleplayer", "GameController.Suicide", "HudController.yesNoPrompt.question = null", "Zone#3.Init", "GameController.Suicide", "UI_YesNoPrompt.question = Suicide?",
			"UI_YesNoPrompt.Yes", "GameController.player.dead = True", "GameController.BackToTown", "! SaveToCloud: no account is signed in", "Map.myCurrentZone = -1",
			"GameController.player.transform.position = (2.0, 1.0, 0.0)");
	}

	[Fact]
	public void CheatFlagsAreSavedReadAndCleared()
	{
		string folder = Host.Folder();
		// HasPurchased clears both hack flags. IsInventoryFucker reads false until InventoryFucker
		// sets it, and CombineFucker sets its flag the same way.
		string output = Host.CheckIn(folder, "GameController.Hack", "GameController.PotentialHack = True", "GameController.Hacker = True", "GoodsController.HasPurchased",
			"GameController.PotentialHack = False", "GameController.Hacker = False", "GameController.IsInventoryFucker = False", "GameController.InventoryFucker", "GameController.CombineFucker",
			"GameController.IsInventoryFucker = True", "GameController.IsCombineFucker = True", "GameController.FukNut = False", "GameController.HowOldAreYou", "GoodsController.AddGem 30",
			"GameController.PotentialPurchaseHack");
		// Parsing with the invariant culture keeps "." as the decimal point on any machine locale.
		// A fresh folder must read HowOldAreYou as no more than 0.001.
		Assert.InRange(double.Parse(Host.Value(output, "GameController.HowOldAreYou"), System.Globalization.CultureInfo.InvariantCulture), 0, 0.001);
		// The next launch in the same folder starts with gems at 0, the player flagged and the
		// purchased flag set, after the 30 gems added before PotentialPurchaseHack.
		Host.CheckIn(folder, "Definitions.FakeFuck = True", "GoodsController.Gems = 0", "GameController.Hacker = True", "GoodsController.Purchased = True");
	}

	[Fact]
	public void TheMapKnowsWhichZoneThePlayerIsIn()
	{
		// Before any zone there is no current zone. Zone#2 is a survival zone but not an arena,
		// and Zone#3 counts as both a survival arena and an arena. Map.Delete removes the saved
		// survival_0 entry.
		Host.Check("Map.CurrentZone = null", "Map.InSurvivalZone = False", "Map.InSurvivalArena = False", "Map.InArena = False",
			"Zone#2.Init", "Map.CurrentZone = Survival (SurvivalZoneController)", "Map.InSurvivalZone = True", "Map.InSurvivalArena = False", "Map.InArena = False",
			"Zone#3.Init", "Map.CurrentZone = Arena (Zone)", "Map.InSurvivalZone = False", "Map.InSurvivalArena = True", "Map.InArena = True",
			"Map.Zone 0 = Forest (Zone)", "Map.ZoneEntryPoint 1 = (20.0, 0.0, 0.0)", "ES2.Exists survival_0 = True", "Map.Delete", "ES2.Exists survival_0 = False");
	}

	[Fact]
	public void DropsAndTrapsArePlacedFromTheirPoolsOffline()
	{
		// Type 17 spawns nothing, while type 18 spawns with the given position (1,2,0), force
		// (3,4) and zone 2. The traps placed from (1,0,0) and (1,0,3) are expected at (0.5, 0.0,
		// 5.0) and (1.0, 0.0, 5.0). The first gets the passed hp 30 and ammo 7, and the second
		// gets hp 100 when none is passed.
		Host.Check("DropManager.DropItem 1,2,0 3 4 17 5 2", "Map.spawned.Count = 0", "DropManager.DropItem 1,2,0 3 4 18 5 2", "ItemDrop.quantity = 5", "ItemDrop.zone = 2",
			"ItemDrop.transform.position = (1.0, 2.0, 0.0)", "ItemDrop.force = (3.0, 4.0, 0.0)", "Map.spawned.Count = 1", "DropManager.PlaceItem 1,0,0 16 1 true false 30 7",
			"GunTrap.transform.position = (0.5, 0.0, 5.0)", "GunTrap.hp = 30", "GunTrap.ammo = 7", "GunTrap.left = True", "GunTrap.zone = 1", "DropManager.PlaceItem 1,0,3 16 1 false true",
			"GunTrap#2.transform.position = (1.0, 0.0, 5.0)", "GunTrap#2.hp = 100", "Map.spawned.Count = 3");
	}

	[Fact]
	public void OnlineTheMasterDropsAndPlacesThroughTheNetwork()
	{
		// Inside a room the same drop still appears with quantity 5 but is not counted in
		// Map.spawned, and the trap placed with false is expected at x 1.5.
		string output = Host.Check("NetworkManager.Multiplayer", "NetworkManager.CreatePrivateRoom", "DropManager.DropItem 1,2,0 3 4 18 5 2", "ItemDrop.quantity = 5",
			"ItemDrop.transform.position = (1.0, 2.0, 0.0)", "Map.spawned.Count = 0", "DropManager.PlaceItem 1,0,0 16 1 false", "GunTrap.transform.position = (1.5, 0.0, 5.0)", "GunTrap.zone = 1",
			"Map.spawned.Count = 1");
		// The online path must finish without any exception in the output.
		Assert.DoesNotContain("Exception", output);
	}
}
