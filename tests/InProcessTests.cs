/*
 * Runs the game's scene inside the test process on this program's UnityEngine classes, so each
 * test can call into components, broadcast callbacks and advance the virtual clock with Frame, Run
 * and Settle. The constructor ends any online session an earlier test left in the static
 * PhotonNetwork state, gives the test a new data folder, captures Console output, then loads and
 * settles the scene. StartOnline, Join and Leave play the cloud's part: Join only adds a player to
 * the room, and the test or Leave sends the callbacks. Assertions read GameController.instance's
 * parts and the captured output.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Object = UnityEngine.Object;

// The scene loaded in this process, for what no second client or store can hand in here: the test sends the cloud's callbacks and the store's purchase itself.
public class InProcessTests
{
	/// <summary>
	/// Every Console line printed after the constructor, such as analytics events, lands here for
	/// the tests to read.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public InProcessTests()
	{
		// PhotonNetwork's state is static and outlives each test instance, so an online session
		// left by an earlier test is ended, with one frame run, before the next scene loads;
		// offline mode is left alone.
		if (PhotonNetwork.connected && !PhotonNetwork.offlineMode)
		{
			PhotonNetwork.Disconnect();
			EngineLoop.Frame();
		}
		// A fresh temporary folder per test keeps saved data from one test out of the next.
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Host.Folder());
		Console.SetOut(output);
		GameScene.Load();
		EngineLoop.Settle();
	}

	static GameController Game
	{
		get { return GameController.instance; }
	}

	/// <summary>
	/// Settles after each step, so deferred calls and coroutines started by one step finish before
	/// the next step runs.
	/// </summary>
	static void StartOnline()
	{
		Game.networkManager.Multiplayer();
		EngineLoop.Settle();
		Game.networkManager.CreatePrivateRoom();
		EngineLoop.Settle();
		Game.networkManager.StartingGame();
	}

	/// <summary>
	/// Builds a remote player with zone -1 and dead 0 by default and adds it to the room, but sends
	/// no callback; callers broadcast OnPhotonPlayerConnected themselves.
	/// </summary>
	static PhotonPlayer Join(int id, string name, int zone = -1, int dead = 0)
	{
		PhotonPlayer player = new PhotonPlayer(false, id, name) { userId = name.ToLower() };
		player.customProperties["zone"] = zone;
		player.customProperties["dead"] = dead;
		PhotonNetwork.room.players.Add(player);
		return player;
	}

	/// <summary>
	/// The player is removed before the broadcast, so handlers already see the room without them.
	/// </summary>
	static void Leave(PhotonPlayer player)
	{
		PhotonNetwork.room.players.Remove(player);
		EngineLoop.Broadcast("OnPhotonPlayerDisconnected", player);
	}

	[Fact]
	public void AJoiningPlayerIsShownAfterASecondAndALeavingOneIsTakenOff()
	{
		StartOnline();
		PhotonPlayer bob = Join(2, "Bob");
		Game.friends.AddFriend("bob", "Robert", true);
		EngineLoop.Broadcast("OnPhotonPlayerConnected", bob);
		// At 1/30 s per frame this runs about 27 frames, still short of one second; the next 0.2
		// crosses it.
		EngineLoop.Run(0.9);
		Assert.DoesNotContain(bob, Game.hud.playerList.players);
		EngineLoop.Run(0.2);
		Assert.Equal("Bob joined the game", Game.hud.message.text);
		Assert.Contains(bob, Game.hud.menu.players);
		Assert.Contains(bob, Game.hud.playerList.players);
		Assert.Contains(bob, Game.trade.players);
		Assert.Equal("Bob", Game.friends.Nickname("bob"));
		// Bob is added to the indicator by hand so the test can see that leaving removes him there
		// too.
		Game.hud.playerIndicator.players.Add(bob);
		Leave(bob);
		Assert.Equal("Bob left the game", Game.hud.message.text);
		Assert.DoesNotContain(bob, Game.hud.menu.players);
		Assert.DoesNotContain(bob, Game.hud.playerList.players);
		Assert.DoesNotContain(bob, Game.trade.players);
		Assert.Empty(Game.hud.playerIndicator.players);
	}

	[Fact]
	public void TheMasterResetsALeaversZoneOnlyWhenNobodyElseIsInIt()
	{
		StartOnline();
		Zone forest = Game.map.Zone(0), arena = Game.map.Zone(2);
		// Both zones are started first, so a reset shows as enemiesActive turning false.
		forest.Init();
		arena.Init();
		PhotonPlayer bob = Join(2, "Bob", 0), ann = Join(3, "Ann", 2);
		Leave(ann);
		Assert.True(arena.enemiesActive);
		Assert.True(forest.enemiesActive);
		Leave(bob);
		Assert.False(forest.enemiesActive);
		Assert.True(arena.enemiesActive);
	}

	[Fact]
	public void GameOverIsSentWhenEveryoneLeftIsDeadAndRunsLocallyForALastDeadPlayer()
	{
		StartOnline();
		// Bob is already dead, so after Ann leaves the local player is the only one alive and no
		// game over is sent.
		PhotonPlayer bob = Join(2, "Bob", dead: 1);
		Leave(Join(3, "Ann"));
		Assert.False(Game.player.gameOver);
		Game.player.Suicide();
		// Once the local player is dead too, any leave leaves only dead players, which sends game
		// over.
		Leave(Join(4, "Carl"));
		Assert.True(Game.player.gameOver);
		// The flag is cleared so Bob's leaving, which leaves the local player as the last dead
		// one, can be seen setting it again.
		Game.player.gameOver = false;
		Leave(bob);
		Assert.True(Game.player.gameOver);
	}

	[Fact]
	public void TheNewMasterRestartsEnemiesAndPropertyChangesRefreshOtherPlayersSprites()
	{
		StartOnline();
		Zone forest = Game.map.Zone(0);
		EngineLoop.Broadcast("OnMasterClientSwitched", PhotonNetwork.player);
		Assert.True(forest.enemiesActive);

		PhotonPlayer bob = Join(2, "Bob");
		bob.customProperties["helm"] = 13;
		object[] changed = { bob, bob.customProperties };
		PlayerController bobs = PhotonNetwork.Instantiate("Player", Vector3.zero, Quaternion.identity, 0).GetComponent<PlayerController>();
		// Owning the new instance's view makes it Bob's, which FindPlayer(2) must then return.
		bobs.PhotonView.owner = bob;
		Game.networkManager.OnPhotonPlayerPropertiesChanged(changed);
		// The first property change, before any frame has run for the new instance, sets no helm;
		// after one Frame the same change gives the sprite named Helm.
		Assert.Null(bobs.helmSprite);
		EngineLoop.Frame();
		Assert.Same(bobs, Game.networkManager.FindPlayer(2));
		Assert.Same(Game.player, Game.networkManager.FindPlayer(1));
		Assert.Null(Game.networkManager.FindPlayer(3));
		Game.networkManager.OnPhotonPlayerPropertiesChanged(changed);
		Assert.Equal("Helm", bobs.helmSprite.name);
	}

	[Fact]
	public void JoiningAStartedRoomStartsTheGameAndOnlyAFullRoomIsReported()
	{
		Game.networkManager.Multiplayer();
		EngineLoop.Settle();
		Game.networkManager.JoinFriendGame("somewhere");
		EngineLoop.Settle();
		// Joining a room that does not exist shows no message; only the game-full error sets
		// kGameFullText.
		Assert.Null(Game.hud.message.text);
		Game.networkManager.OnPhotonJoinRoomFailed(new object[] { (short)Definitions.kGameFullError, "Game full" });
		Assert.Equal(Definitions.kGameFullText, Game.hud.message.text);
		// The player is marked dead before joining, so the test can see that starting the game
		// resets dead to 0.
		PhotonNetwork.player.customProperties["dead"] = 1;
		Game.networkManager.CreatePrivateRoom();
		PhotonNetwork.room.customProperties["started"] = true;
		EngineLoop.Settle();
		Assert.True(Game.Playing);
		Assert.Equal(0, PhotonNetwork.player.customProperties["dead"]);
		Assert.Equal(Game.uid, Game.town.hostPortal.host);
	}

	[Fact]
	public void PausingAsOnlineMasterMarksAWipeThatResumingClearsAfterFourSeconds()
	{
		// Pausing before going online leaves resumeWipe false; only an online pause sets it.
		EngineLoop.Broadcast("OnApplicationPause", true);
		Assert.False(NetworkManager.resumeWipe);
		StartOnline();
		EngineLoop.Broadcast("OnApplicationPause", true);
		Assert.True(NetworkManager.resumeWipe);
		EngineLoop.Broadcast("OnApplicationPause", false);
		// 3.9 seconds after resuming the mark is still set and at 4.1 it is gone, so it clears
		// after four seconds.
		EngineLoop.Run(3.9);
		Assert.True(NetworkManager.resumeWipe);
		EngineLoop.Run(0.2);
		Assert.False(NetworkManager.resumeWipe);
	}

	[Fact]
	public void AHandedInPurchaseIsRefusedAndAddsNoGems()
	{
		// A GooglePlay receipt with an empty payload, handed in directly rather than through a
		// store.
		Product product = new Product("gg_10000", ProductType.Consumable, "{\"Store\":\"GooglePlay\",\"TransactionID\":\"t1\",\"Payload\":\"{}\"}", "t1");
		Assert.Equal(PurchaseProcessingResult.Complete, Game.pppp.ProcessPurchase(new PurchaseEventArgs(product)));
		EngineLoop.Settle();
		string[] events = output.ToString().Split('\n').Where(l => l.StartsWith("Analytics IAP")).ToArray();
		// The first IAP event reports the receipt invalid, and the call makes two IAP events in
		// all.
		Assert.Equal("Analytics IAP IAP=Invalid Receipt:gg_10000", events[0]);
		Assert.Equal(2, events.Length);
		Game.AMAZON = true;
		// With the Amazon flag set the same product is left pending, and neither attempt adds gems
		// or counts as a purchase.
		Assert.Equal(PurchaseProcessingResult.Pending, Game.pppp.ProcessPurchase(new PurchaseEventArgs(product)));
		EngineLoop.Settle();
		Assert.Equal(0, Game.goods.Gems);
		Assert.False(Game.goods.Purchased());
	}

	[Fact]
	public void AGemLabelThatDisagreesWithTheGemsTakesThemAway()
	{
		Game.goods.AddGem(50);
		// The label shows 40 while the gems are 50, so the next gem purchase finds them
		// disagreeing.
		Game.hud.uiGems.inGameGemCount.text = "40";
		Game.hud.uiIap.Show();
		Game.hud.uiIap.ShowItems();
		Object.FindObjectOfType<UI_IAPItemButton>().Purchase();
		Game.hud.uiIap.confirmButton.onClick.Invoke();
		// The item, 3 of id 17, is still given, but the gems drop to 0 and the game is marked as
		// hacked.
		Assert.Equal(3, Game.hud.inventory.items[17]);
		Assert.Equal(0, Game.goods.Gems);
		Assert.True(Game.Hacker());
	}

	[Fact]
	public void OnlyANewAccountWithManyGemsIsMarkedAtStart()
	{
		Game.goods.AddGem(4500);
		Game.goods.HasPurchased();
		// Dates the first game 10 days and then 1 day back, as 864000 and 86400 seconds before
		// now; only the one under five days old gets marked.
		foreach (int days in new[] { 10, 1 })
		{
			ES2.Save((int)Helpers.GetTimeStamp() - days * 86400, Definitions.m_CharacterSavePath + "&tag=firstgame");
			// The mark saved by the previous pass is deleted so each pass starts unmarked.
			ES2.Delete(Definitions.m_CharacterSavePath + "&tag=ufo");
			GameScene.Load();
			// Off a device the signature check in Awake always marks the game; Start's gem check is what is looked at.
			GameController.ufo = false;
			EngineLoop.Settle();
			Assert.Equal(days < 5, GameController.UFO);
		}
	}

	[Fact]
	public void TheMapCountsASpawnedObjectOnceAndResetClearsEvenGoneOnes()
	{
		Map map = Game.map;
		for (int i = 0; i < 3; i++)
			Game.dropManager.DropItem(Vector3.zero, 0, 0, Game.itemList.Item(18));
		// Adding an object that is already counted must keep the count at three.
		map.AddSpawned(map.spawned[0]);
		Assert.Equal(3, map.spawned.Count);
		Objects live = map.spawned[0];
		// One spawned object is destroyed and another deactivated before Reset, which must still
		// empty the list and also deactivate the one that was left live.
		Object.Destroy(map.spawned[1].gameObject);
		map.spawned[2].gameObject.SetActive(false);
		map.Reset();
		Assert.Empty(map.spawned);
		Assert.False(live.gameObject.activeSelf);
	}

	[Fact]
	public void NoEventIsSentWhileLoggingIsOff()
	{
		// The finally block turns logging back on, as the flag is static and would otherwise stay
		// off for later tests.
		MyAnalytics.logging = false;
		try
		{
			foreach (System.Reflection.MethodInfo log in typeof(MyAnalytics).GetMethods().Where(m => m.IsStatic && m.Name.StartsWith("Log")))
				log.Invoke(null, log.GetParameters().Select(p => p.ParameterType == typeof(int) ? (object)1 : "x").ToArray());
		}
		finally
		{
			MyAnalytics.logging = true;
		}
		Assert.DoesNotContain("Analytics Click", output.ToString());
		// The count covers all output captured since the constructor, not only these calls.
		Assert.Equal(2, output.ToString().Split('\n').Count(l => l.StartsWith("Analytics")));
	}
}
