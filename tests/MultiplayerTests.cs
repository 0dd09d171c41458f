/*
 * Drives the online path: authentication parameters, connecting, lobby and room handling, falling
 * back offline when a connection fails or drops, and a friends list that persists across launches.
 * Tests pick values out of the run output with Host.Value and match them against the player id and
 * the expected query string.
 */
using Xunit;

public class MultiplayerTests
{
	/// <summary>
	/// This key's value is the authentication query string, and it is read back and matched in more
	/// than one test.
	/// </summary>
	const string parameters = "PhotonNetwork.AuthValues.AuthGetParameters";

	[Fact]
	public void MultiplayerAuthenticatesConnectsAndJoinsTheLobby()
	{
		string output = Host.Check("GameController.uid", "NetworkManager.Multiplayer", "HudController.loading.activeSelf = False", parameters, "PhotonNetwork.AuthValues.UserId",
			"PhotonNetwork.player.userId", "PhotonNetwork.player.name = Hero", "PhotonNetwork.offlineMode = False", "PhotonNetwork.insideLobby = True", "HudController.menu.uid", "NetworkManager.Multiplayer", parameters);
		string uid = Host.Value(output, "GameController.uid");
		// The pattern expects 32-character word tokens for c, ufo and hufo, the player's own uid
		// as u, h=0 and se=i_us.51 for an unflagged save, and sess=1 on the first connection.
		Assert.Matches("^c=\\w{32}&u=" + uid + "&did=\\w+&ip=127.0.0.1&nn=Hero&h=0&se=i_us.51&ufo=\\w{32}&hufo=\\w{32}&sess=1$", Host.Value(output, parameters));
		// Multiplayer is called twice in this run, and every line printed for the parameters must
		// be identical, so the second call repeats the same query string.
		Assert.Single(output.Split('\n').Where(l => l.StartsWith(parameters)).Distinct());
		// The same uid must reach the auth values, the network player and the menu; the next two
		// asserts check the other two.
		Assert.Equal(uid, Host.Value(output, "PhotonNetwork.AuthValues.UserId"));
		Assert.Equal(uid, Host.Value(output, "PhotonNetwork.player.userId"));
		Assert.Equal(uid, Host.Value(output, "HudController.menu.uid"));
	}

	[Fact]
	public void AFlaggedPlayerIsSentToTheOldSessionAndFailuresGoBackOffline()
	{
		string output = Host.CheckIn(StartUpTests.FlaggedFolder(), "NetworkManager.Multiplayer", parameters, "NetworkManager.OnFailedToConnectToPhoton ExceptionOnConnect",
			"HudController.message.text = " + Definitions.kCheckConnectionText, "HudController.loading.activeSelf = False", "PhotonNetwork.offlineMode = True", "NetworkManager.Multiplayer",
			"NetworkManager.OnCustomAuthenticationFailed denied", "! Analytics HACK_Fail Fail=CustomAuthFail", "PhotonNetwork.offlineMode = True", "NetworkManager.Multiplayer", parameters);
		// A flagged save is expected to send h=1 and se=i_us.50 where an unflagged one sends h=0
		// and se=i_us.51.
		Assert.Contains("&h=1&se=i_us.50&", output);
		// The value read back for the parameters ends with sess=2, where an unflagged save's first
		// connection sends sess=1.
		Assert.EndsWith("&sess=2", Host.Value(output, parameters));
	}

	[Fact]
	public void RoomsAreMadePrivateOrPublicAndAStartedGameStartsForAll()
	{
		// A private room holds 4 and is hidden, the master's player properties all start at 0
		// except zone at -1, and starting the game marks the room started and enters play.
		// FindGame instead gives a visible 4-player room. Joining a friend named "nowhere" leaves
		// no room and shows no message.
		Host.Check("NetworkManager.Multiplayer", "NetworkManager.CreatePrivateRoom", "PhotonNetwork.room.maxPlayers = 4", "PhotonNetwork.room.visible = False", "PhotonNetwork.isMasterClient = True",
			"PhotonNetwork.player.customProperties = [shield, 0], [helm, 0], [body, 0], [weap, 0], [race, 0], [dead, 0], [zone, -1]", "HudController.menu.players = #01 'Hero'",
			"TradeController.players = ", "HudController.menu.friendsListButton.activeSelf = False", "NetworkManager.StartingGame", "! Analytics Game Game=online",
			"PhotonNetwork.room.customProperties = [started, True]", "GameController.Playing = True", "Zone#2.Init", "GameController.CheckSavedZone = -1", "NetworkManager.Disconnect", "NetworkManager.Multiplayer", "NetworkManager.FindGame",
			"PhotonNetwork.room.visible = True", "PhotonNetwork.room.maxPlayers = 4", "NetworkManager.Disconnect", "NetworkManager.Multiplayer", "NetworkManager.JoinFriendGame nowhere",
			"PhotonNetwork.room = null", "HudController.message.text = null");
	}

	[Fact]
	public void LeavingGoesBackOfflineQuietlyButADropReturnsToTheMenu()
	{
		// A server timeout mid-game tries a cloud save, goes offline and clears the player while
		// Playing stays true. DisconnectAndSync also keeps Playing true. A direct
		// PhotonNetwork.Disconnect returns to the menu with Playing false, and the dropped item is
		// gone, so reading its quantity throws.
		Host.Check("NetworkManager.Multiplayer", "NetworkManager.CreatePrivateRoom", "NetworkManager.StartingGame", "NetworkManager.OnConnectionFail DisconnectByServerTimeout",
			"! SaveToCloud: no account is signed in", "NetworkManager.Disconnect", "PhotonNetwork.offlineMode = True", "PhotonNetwork.room = null", "GameController.Playing = True",
			"GameController.player = null", "HudController.menu.connected = False", "NetworkManager.Multiplayer", "NetworkManager.CreatePrivateRoom", "NetworkManager.DisconnectAndSync",
			"PhotonNetwork.offlineMode = True", "GameController.Playing = True", "NetworkManager.Multiplayer", "NetworkManager.CreatePrivateRoom", "DropManager.DropItem 1,2,0 0 0 18 5 0", "ItemDrop.quantity = 5",
			"PhotonNetwork.Disconnect", "PhotonNetwork.offlineMode = True", "GameController.Playing = False", "GameController.player = null", "HudController.menu.gameObject.activeSelf = True",
			"HudController.gameHud.activeSelf = False", "ItemDrop.quantity", "! Exception: ArgumentException: no live ItemDrop");
	}

	[Fact]
	public void FriendsAreKeptAcrossLaunchesAndShownOffline()
	{
		string folder = Host.Folder();
		// The empty id "" is expected to add nothing, and a second AddFriend for ann keeps the
		// nickname Ann. UpdateFriend on the unknown carl does not make carl a friend. After bob is
		// removed, only ann is listed, shown as offline.
		Host.CheckIn(folder, "NetworkManager.FindFriends", "HudController.menu.friends = ", "FriendsController.AddFriend ann Ann", "HudController.menu.friends = ann offline",
			"FriendsController.AddFriend \"\" Nobody", "FriendsController.AddFriend ann Other", "FriendsController.AddFriend bob Bob true", "FriendsController.Friends = ann, bob",
			"FriendsController.Nickname ann = Ann", "FriendsController.UpdateFriend ann Annie", "FriendsController.UpdateFriend carl Carl", "FriendsController.IsFriend carl = False",
			"FriendsController.RemoveFriend bob", "NetworkManager.FindFriends", "HudController.menu.friends = ann offline");
		// The second launch reads back the nickname changed to Annie and no bob. Clear asks first,
		// and Yes empties the list and removes its saved tag.
		Host.CheckIn(folder, "FriendsController.Nickname ann = Annie", "FriendsController.IsFriend bob = False", "FriendsController.Clear", "UI_YesNoPrompt.question = Clear friends list?",
			"UI_YesNoPrompt.Yes", "FriendsController.HasFriends = False", "HudController.menu.friends = ", "ES2.Exists character.es?&tag=friendss = False");
	}
}
