/*
 * Wraps Photon networking for the game. It starts in offline mode; Multiplayer builds the custom
 * authentication parameters and connects to the best cloud region, and reaching the master server
 * joins the lobby. Rooms are joined by name or at random, or created for four players when a
 * random join fails. Player custom properties (equipment, race, dead, zone) and a room "started"
 * flag are shared through Photon, and joining a room that has already started starts the game
 * locally. Photon callbacks drive the HUD, friends, trade and player-list updates, and losing an
 * online connection returns to offline mode and resets the game.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class NetworkManager : Photon.PunBehaviour
{
	public ObscuredBool useHackServer;
	public ObscuredString versionOverride;
	public ObscuredBool asia;
	#region Variables
	#region Static
	/// <summary>
	/// Set when this client pauses while it is the online master client, and cleared four seconds
	/// after a resume by _WipeClear.
	/// </summary>
	public static bool resumeWipe = false;
	#endregion
	#region Public / Serialized
	#endregion
	#region Components
	#endregion
	#region GameObjects
	#endregion
	#region Read-only
	#endregion
	#region Private / Non-Serialized
	/// <summary>
	/// The local player's custom properties, pushed to Photon in OnJoinedRoom; equipment and dead
	/// default to 0, and zone defaults to -1 for none.
	/// </summary>
	private ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
	/// <summary>
	/// Holds only "started". It is the template for every room this client creates, and it is reset
	/// to false on disconnect.
	/// </summary>
	private ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
	private bool ipAdded;
	private bool nicknameAdded;
	private string[] lobbyProperties;
	/// <summary>
	/// Set by DisconnectAndSync and cleared in OnDisconnectedFromPhoton.
	/// </summary>
	private bool needSync;
	/// <summary>
	/// Handle of the running _WipeClear coroutine, so a later resume can stop the earlier one
	/// before starting a new one.
	/// </summary>
	private IEnumerator wipeClear;

	public List<PlayerController> players = new List<PlayerController>();
	/// <summary>
	/// One cached one-second wait, shared by every PlayerJoined coroutine.
	/// </summary>
	WaitForSeconds wait = new WaitForSeconds(1.0f);
	#endregion
	#endregion
	#region Properties
	#endregion
	#region Behavior Methods
	#region Startup Methods
	void Awake()
	{
		PhotonNetwork.logLevel = PhotonLogLevel.ErrorsOnly;
		// Offline mode lets PhotonNetwork calls run locally, so single player works without a
		// server.
		PhotonNetwork.offlineMode = true;

		properties.Add("shield", 0);
		properties.Add("helm", 0);
		properties.Add("body", 0);
		properties.Add("weap", 0);
		properties.Add("race", 0);
		properties.Add("dead", 0);
		properties.Add("zone", -1);

		roomProperties.Add("started", false);
		// Listing "started" for the lobby makes that flag visible in room listings without
		// joining.
		lobbyProperties = new string[]{"started"};

		// Base parameters c, u and did are set here; Multiplayer clears them and adds them again
		// with more before every connect.
		PhotonNetwork.AuthValues = new AuthenticationValues();
		PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;
		PhotonNetwork.AuthValues.AddAuthParameter("c", Helpers.Md5Sum("VERSION_SALT_PLACEHOLDER_" + Definitions.BuildVersion));
		PhotonNetwork.AuthValues.AddAuthParameter("u", GameController.instance.uid);
		PhotonNetwork.AuthValues.AddAuthParameter("did", SystemInfo.deviceUniqueIdentifier);
	}

	public void RestoreUIDUpdate()
	{
	}

	public void AddPlayer(PlayerController player)
	{
		if(!players.Contains(player))
			players.Add(player);
	}

	#endregion // Startup Methods
	#region Operations Methods
	public void Singleplayer()
	{
		// Only a real online connection is dropped; a client already offline goes straight to
		// StartGame.
		if(PhotonNetwork.connected && !PhotonNetwork.offlineMode)
			Disconnect();
		
		GameController.instance.StartGame();
	}

	public void Multiplayer()
	{
		// Clearing first keeps the parameters of earlier attempts from piling up, since
		// AddAuthParameter appends to this string.
		PhotonNetwork.AuthValues.AuthGetParameters = string.Empty;
		PhotonNetwork.AuthValues.AddAuthParameter("c", Helpers.Md5Sum("VERSION_SALT_PLACEHOLDER_" + Definitions.BuildVersion));
		PhotonNetwork.AuthValues.AddAuthParameter("u", GameController.instance.uid);
		PhotonNetwork.AuthValues.AddAuthParameter("did", SystemInfo.deviceUniqueIdentifier);
		PhotonNetwork.AuthValues.AddAuthParameter("ip", ServerCheck.MYIP);
		PhotonNetwork.AuthValues.AddAuthParameter("nn", GameController.instance.hero.nickname);
		PhotonNetwork.AuthValues.AddAuthParameter("h", (GameController.instance.FukNut || GameController.instance.Hacker()) ? "1" : "0");
		PhotonNetwork.AuthValues.UserId = GameController.instance.uid;

		// The session tag is a platform prefix, then the stored region (default "us"), then a
		// version. On Android in region "eu" it becomes "a_eu" plus Definitions.VERSION, or
		// "a_eu.50" when Hacker() or FukNut is true.
		string sessions = (Application.platform == RuntimePlatform.Android ? "a_" : "i_") + PlayerPrefs.GetString("PUNCloudBestRegion", "us");

		sessions += (GameController.instance.Hacker() || GameController.instance.FukNut) ? ".50" : Definitions.VERSION;

		PhotonNetwork.AuthValues.AddAuthParameter("se", sessions);

		if(!GameController.instance.AMAZON)
			PhotonNetwork.AuthValues.AddAuthParameter("ufo", Helpers.Md5Sum(GameController.GetSignatureHash() - 108 + "SIGNATURE_SALT_PLACEHOLDER"));
		
		GameController.instance.hud.menu.SetUID(GameController.instance.uid);
		GameController.instance.hud.charInfo.SetUID();

		GameController.instance.hud.loading.SetActive(true);

		if(GameController.instance.AMAZON)
			PhotonNetwork.AuthValues.AddAuthParameter("amz", "1");

		PhotonNetwork.AuthValues.AddAuthParameter("hufo", Helpers.Md5Sum(GameController.GetSignatureHash() + "_SIGNATURE_SUFFIX_PLACEHOLDER"));
		// Offline mode is turned off only after all parameters are set, and the nickname and race
		// are filled in before the connection so they are current when a room is joined.
		PhotonNetwork.offlineMode = false;
		PhotonNetwork.player.name = GameController.instance.hero.nickname;
		properties["race"] = GameController.instance.hero.race;

		// Defaults to 1 when no nsess count has been saved yet.
		int prevSessions = 1;

		if(ES2.Exists(Definitions.m_CharacterSavePath + "&tag=nsess"))
			prevSessions = ES2.Load<int>(Definitions.m_CharacterSavePath + "&tag=nsess");

		PhotonNetwork.AuthValues.AddAuthParameter("sess", prevSessions.ToString());
		
		// Photon matches only clients with the same game version, so clients given ".50" only meet
		// each other.
		string version = (GameController.instance.Hacker() || GameController.instance.FukNut) ? ".50" : Definitions.VERSION;

		// When the connect call returns false, Reconnect is tried instead.
		if(!PhotonNetwork.ConnectToBestCloudServer (version))
		{
			PhotonNetwork.Reconnect ();
		}
	}

	/// <summary>
	/// Reads the nsess count, or 1 when none is saved, and saves it plus one, so the first save
	/// writes 2.
	/// </summary>
	void IncreaseSession()
	{
		int prevSessions = 1;

		if(ES2.Exists(Definitions.m_CharacterSavePath + "&tag=nsess"))
			prevSessions = ES2.Load<int>(Definitions.m_CharacterSavePath + "&tag=nsess");

		prevSessions++;

		ES2.Save<int>(prevSessions, Definitions.m_CharacterSavePath + "&tag=nsess");
	}

	public override void OnCustomAuthenticationResponse(Dictionary<string, object> data)
	{
		// Both a successful and a failed authentication increase the count.
		IncreaseSession();
	}

	public override void OnCustomAuthenticationFailed(string debugMessage)
	{
		IncreaseSession();

		MyAnalytics.LogFail("CustomAuthFail", "Fail");

		GameController.instance.hud.message.Show(Definitions.kCheckConnectionText, true);
		GameController.instance.hud.loading.SetActive(false);
		Disconnect();
	}

	public void DisconnectAndSync()
	{
		needSync = true;
		Disconnect();
	}

	public void Disconnect()
	{
		// Offline mode is switched back on right after disconnecting, so later PhotonNetwork calls
		// run locally again.
		GameController.instance.hud.loading.SetActive(false);
		PhotonNetwork.Disconnect();
		PhotonNetwork.offlineMode = true;
	}

	public void CreatePrivateRoom()
	{
		RoomOptions roomOptions = new RoomOptions();
		// Holds at most four players and stays invisible unless ALPHA is set, so others can join
		// only by room name through JoinFriendGame.
		roomOptions.MaxPlayers = 4;
		roomOptions.CustomRoomProperties = roomProperties;
		roomOptions.CustomRoomPropertiesForLobby = lobbyProperties;
		roomOptions.PublishUserId = true;
		
		if(!GameController.ALPHA)
		{
			roomOptions.IsVisible = false;
		}
		
		// A null name lets Photon generate the room name.
		PhotonNetwork.CreateRoom(null, roomOptions, null);
	}

	public override void OnConnectionFail(DisconnectCause cause)
	{
		// Progress is saved only if a local player exists, that is, once a game has started.
		if(GameController.instance.player != null)
			GameController.instance.Save();
	}
	
	public void JoinFriendGame(string room)
	{
		PhotonNetwork.JoinRoom(room);
	}

	public void FindGame()
	{
		// No property filter is used; a failure leads to OnPhotonRandomJoinFailed, which creates a
		// new room.
		PhotonNetwork.JoinRandomRoom(null, 0, MatchmakingMode.RandomMatching, null, null, null);
	}

	void OnJoinedLobby()
	{
		GameController.instance.hud.loading.SetActive(false);
	}

	public void FindFriends()
	{
		// With no friends, ShowFriendsList gets null and Photon is not queried.
		if(GameController.instance.friends.HasFriends())
			PhotonNetwork.FindFriends (GameController.instance.friends.Friends());
		else
			GameController.instance.hud.menu.ShowFriendsList(null);
	}

	public override void OnUpdatedFriendList()
	{
		// Photon calls this after a FindFriends request completes.
		GameController.instance.hud.menu.ShowFriendsList(PhotonNetwork.Friends);
	}

	public override void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		GameController.instance.hud.message.Show(Definitions.kCheckConnectionText, true);
		GameController.instance.hud.loading.SetActive(false);
		Disconnect();
	}

	public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		// Only the game-full error shows a message; other join failures are not handled here.
		if(Convert.ToInt32(codeAndMsg[0]) == Definitions.kGameFullError)
			GameController.instance.hud.message.Show(Definitions.kGameFullText, true);
	}
	
	void OnConnectedToMaster() 
	{
		// Offline mode raises this callback too, so the lobby is joined only on a real server
		// connection.
		if(!PhotonNetwork.offlineMode)
		{
			PhotonNetwork.JoinLobby();
		}
	}
	
	void OnJoinedRoom() 
	{
		GameController.instance.hud.menu.HideFriendsListButton();

		// Properties are published first, so others see this player's equipment and zone.
		PhotonNetwork.player.SetCustomProperties(properties);

		// A joining client lists every player, itself included, and updates its friends; the
		// master client adds only itself.
		if(!PhotonNetwork.isMasterClient)
		{
			for(int i = 0; i < PhotonNetwork.playerList.Length; i++)
			{
				GameController.instance.hud.menu.PlayerJoin(PhotonNetwork.playerList[i]);
				GameController.instance.friends.UpdateFriend(PhotonNetwork.playerList[i].userId, PhotonNetwork.playerList[i].name);
			}
		}else
		{
			GameController.instance.hud.menu.PlayerJoin(PhotonNetwork.player);
		}

		for(int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
		{
			GameController.instance.hud.playerList.PlayerJoin(PhotonNetwork.otherPlayers[i]);
			GameController.instance.trade.PlayerJoin(PhotonNetwork.otherPlayers[i]);
		}

		// Joining a room that has already started starts the game at once and checks the host
		// portal.
		if((bool)((RoomInfo)PhotonNetwork.room).customProperties["started"])
		{
			GameController.instance.StartGame();
			GameController.instance.town.hostPortal.CheckHostForPortal();
		}

		GameController.instance.server.GetTime(PhotonNetwork.player);
	}

	void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		// The UI update for a new player runs one second later, in the PlayerJoined coroutine.
		StartCoroutine (PlayerJoined(newPlayer));
	}

	IEnumerator PlayerJoined(PhotonPlayer player)
	{
		yield return wait;

		GameController.instance.hud.menu.PlayerJoin(player);
		GameController.instance.hud.message.Show(GameController.instance.lang.Translate(Definitions.kJoinedText).Replace("%s", player.name), true);
		GameController.instance.friends.UpdateFriend(player.userId, player.name);

		GameController.instance.hud.playerList.PlayerJoin(player);
		GameController.instance.trade.PlayerJoin(player);
	}

	public void StartingGame()
	{
		// Writing "started" to the shared room makes later joiners start immediately in
		// OnJoinedRoom.
		roomProperties["started"] = true;
		PhotonNetwork.room.SetCustomProperties(roomProperties);

		GameController.instance.server.StartingGame();
	}
	
	void OnLeftRoom()
	{
		GameController.instance.hud.menu.Connected(false);
	}

	void OnPhotonRandomJoinFailed()
	{
		// Same settings as CreatePrivateRoom except that IsVisible is left unchanged.
		RoomOptions roomOptions = new RoomOptions();
		roomOptions.MaxPlayers = 4;
		roomOptions.CustomRoomProperties = roomProperties;
		roomOptions.CustomRoomPropertiesForLobby = lobbyProperties;
		roomOptions.PublishUserId = true;

		PhotonNetwork.CreateRoom(null, roomOptions, null);
	}
	
	void OnDisconnectedFromPhoton()
	{
		// The player list and "started" flag are cleared on every disconnect; the menu, list and
		// game are reset only while online mode is still set.
		players.Clear();

		roomProperties["started"] = false;

		if(!PhotonNetwork.offlineMode)
		{
			PhotonNetwork.offlineMode = true;
			GameController.instance.hud.menu.MainMenu();
			GameController.instance.hud.playerList.ClearList();
			needSync = false;
			GameController.instance.Reset();
		}
	}
	
	void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		GameController.instance.hud.message.Show(GameController.instance.lang.Translate(Definitions.kLeftText).Replace("%s", otherPlayer.name), true);
		GameController.instance.hud.menu.Disconnected(otherPlayer.userId);
		players.Remove(otherPlayer.TagObject as PlayerController);

		// started means a local player exists, so a game is under way.
		bool started = GameController.instance.player != null;

		HandleDisconnectGameover(started);

		if(started)
			GameController.instance.hud.playerIndicator.Remove(otherPlayer);
		// The local player is never removed from the player list or trade.
		if(!otherPlayer.isLocal)
		{
			GameController.instance.hud.playerList.PlayerLeft(otherPlayer);
			GameController.instance.trade.PlayerLeft(otherPlayer);
		}

		AssignNewMasterAndAttemptReset(otherPlayer);
	}

	void AssignNewMasterAndAttemptReset(PhotonPlayer otherPlayer)
	{
		// Does nothing before a game has started; the host portal of the leaving player is cleared
		// on every client.
		if(GameController.instance.player == null)
			return;

		if(PhotonNetwork.player.isMasterClient)
		{
			// The zone is reset only when no remaining player reports the leaving player's zone.
			int zone = (int)otherPlayer.customProperties["zone"];
			bool zoneEmpty = true;
			for(int i = 0; i < PhotonNetwork.playerList.Length; i++)
			{
				if((int)PhotonNetwork.playerList[i].customProperties["zone"] == zone)
				{
					zoneEmpty = false;
					break;
				}
			}

			if(zoneEmpty)
				GameController.instance.server.ResetZone(zone);
		}

		GameController.instance.town.hostPortal.ClearOldHostPortal(otherPlayer.userId);
	}
	
	void HandleDisconnectGameover(bool started)
	{
		// Alone and dead gives a local game over. With more than one player, game over is sent to
		// all only when every player's "dead" value is non-zero; values 1, 1, 0 keep the game
		// running.
		if(started && PhotonNetwork.playerList.Length == 1 && GameController.instance.player.dead)
		{
			GameController.instance.player.RPCGameOver();
		}else if(started && PhotonNetwork.playerList.Length > 1)
		{
			bool gameover = true;

			for(int i = 0; i < PhotonNetwork.playerList.Length; i++)
			{
				if((int)PhotonNetwork.playerList[i].customProperties["dead"] == 0)
				{
					gameover = false;
					break;
				}
			}

			if(gameover)
			{
				GameController.instance.player.PhotonView.RPC("RPCGameOver", PhotonTargets.All, new object[]{ });
			}
		}
	}
	
	public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		// Only the new master client restarts the enemies in every zone.
		if(PhotonNetwork.isMasterClient)
		{
			GameController.instance.map.RestartEnemies();
		}
	}
	
	public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
	{
		// Runs only when more than one PlayerController is registered; it refreshes the four
		// sprites of the player whose properties changed and skips players without a TagObject.
		if(players.Count > 1)
		{

			PhotonPlayer player = playerAndUpdatedProps[0] as PhotonPlayer;
			PlayerController controller = (PlayerController)player.TagObject;

			if(controller != null)
			{
				controller.UpdateArmorSprite();
				controller.UpdateHelmSprite();
				controller.UpdateWeaponSprite();
				controller.UpdateShieldSprite();
			}
		}
	}
	
	/// <summary>
	/// Matches the Photon actor ID and returns null when no player has it.
	/// </summary>
	public PlayerController FindPlayer(int id)
	{
		for(int i = 0; i < PhotonNetwork.playerList.Length; i++)
		{
			if(PhotonNetwork.playerList[i].ID == id)
				return (PlayerController)PhotonNetwork.playerList[i].TagObject;
		}

		return null;
	}

	void OnApplicationPause(bool pause)
	{
		// Pausing as the online master client sets resumeWipe. Resuming restarts the four-second
		// clear, so the flag lasts at most four seconds after the app returns.
		if(pause)
		{
			if(!PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient)
				resumeWipe = true;
		}else
		{
			// If the game is paused during a previous wipe, it will still wipe the next time the game opens->restart coroutine here.
			if(!PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient)
			{
				if(wipeClear != null) StopCoroutine(wipeClear);
				wipeClear = _WipeClear();
				StartCoroutine (wipeClear);
			}
		}
	}

	IEnumerator _WipeClear()
	{
		yield return new WaitForSeconds(4.0f);
		resumeWipe = false;
	}

	#endregion // Operation Methods
	#endregion // Behavior Methods
}
