// Stand-in for Photon PUN: offline mode as PUN has it, and a plain in-process stand-in for the Photon cloud that holds the local client alone.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key] { get { return TryGetValue(key, out object value) ? value : null; } set { base[key] = value; } }
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour { }

	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnCustomAuthenticationResponse(Dictionary<string, object> data) { }
		public virtual void OnCustomAuthenticationFailed(string debugMessage) { }
		public virtual void OnConnectionFail(DisconnectCause cause) { }
		public virtual void OnUpdatedFriendList() { }
		public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
		public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
		public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
		public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) { }
	}
}

public enum PhotonLogLevel { ErrorsOnly }

public enum CustomAuthenticationType { Custom }

public enum DisconnectCause { ExceptionOnConnect, DisconnectByServerTimeout }

public enum MatchmakingMode { RandomMatching }

public enum PhotonTargets { All, MasterClient }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class TypedLobby { }

public class AuthenticationValues
{
	public CustomAuthenticationType AuthType;
	public string AuthGetParameters = "";
	public string UserId;

	public void AddAuthParameter(string key, string value)
	{
		AuthGetParameters += (AuthGetParameters == "" ? "" : "&") + Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(value);
	}
}

public class RoomOptions
{
	public byte MaxPlayers;
	public bool IsVisible = true;
	public bool PublishUserId;
	public Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby;
}

public class RoomInfo
{
	public byte maxPlayers;
	public bool visible;
	public Hashtable customProperties = new Hashtable();
}

public class Room : RoomInfo
{
	// The players in the room: the cloud stand-in adds only the local one.
	public List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal int masterClientId = 1;

	internal Room(RoomOptions options)
	{
		maxPlayers = options.MaxPlayers;
		visible = options.IsVisible;
		SetCustomProperties(options.CustomRoomProperties ?? new Hashtable());
	}

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		// No OnPhotonCustomRoomPropertiesChanged callback follows here, and a null value is
		// stored; in PUN a null value deletes the key.
		foreach (KeyValuePair<object, object> p in propertiesToSet) customProperties[p.Key] = p.Value;
	}
}

public class PhotonPlayer
{
	public readonly bool isLocal;
	public int ID;
	public string name;
	public string userId;
	public object TagObject;
	public Hashtable customProperties = new Hashtable();

	public PhotonPlayer(bool isLocal, int actorID, string name)
	{
		this.isLocal = isLocal;
		ID = actorID;
		this.name = name;
	}

	public bool isMasterClient { get { return PhotonNetwork.masterClient == this; } }

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		// A null value is stored as a property here; in PUN setting a property to null removes it.
		foreach (KeyValuePair<object, object> p in propertiesToSet) customProperties[p.Key] = p.Value;
		PhotonNetwork.Callback("OnPhotonPlayerPropertiesChanged", new object[] { new object[] { this, propertiesToSet } });
	}

	public override string ToString() { return "#" + ID.ToString("00") + " '" + name + "'"; }
}

public class FriendInfo
{
	public string Name;
	public bool IsOnline;

	public override string ToString() { return Name + (IsOnline ? " online" : " offline"); }
}

public class PhotonView : Photon.MonoBehaviour
{
	PhotonPlayer ownerPlayer;

	public PhotonPlayer owner { get { return ownerPlayer ?? PhotonNetwork.player; } set { ownerPlayer = value; } }

	// An RPC for this client runs at once; one for other clients reaches nobody, as no other client is here.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (target == PhotonTargets.All || target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient) Execute(methodName, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		if (targetPlayer.isLocal) Execute(methodName, parameters);
	}

	void Execute(string methodName, object[] parameters)
	{
		foreach (UnityEngine.MonoBehaviour b in gameObject.components.OfType<UnityEngine.MonoBehaviour>().ToArray())
		{
			MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null || !m.IsDefined(typeof(PunRPC))) continue;
			try
			{
				m.Invoke(b, parameters);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}
}

public static class PhotonNetwork
{
	static bool offline, online;

	public static PhotonLogLevel logLevel;
	public static AuthenticationValues AuthValues;
	public static PhotonPlayer player = new PhotonPlayer(true, -1, "");
	public static Room room { get; private set; }
	public static bool insideLobby { get; private set; }
	public static List<FriendInfo> Friends { get; private set; }
	static readonly List<GameObject> roomObjects = new List<GameObject>();

	public static bool connected { get { return offline || online; } }
	public static bool isMasterClient { get { return offline || room != null && player.isMasterClient; } }
	public static PhotonPlayer masterClient { get { return room?.players.FirstOrDefault(p => p.ID == room.masterClientId); } }
	public static PhotonPlayer[] playerList { get { return room == null ? new[] { player } : room.players.ToArray(); } }
	public static PhotonPlayer[] otherPlayers { get { return playerList.Where(p => !p.isLocal).ToArray(); } }

	// Turning offline mode on calls OnConnectedToMaster, as PUN does.
	public static bool offlineMode
	{
		get { return offline; }
		set
		{
			if (value == offline) return;
			if (value && online)
			{
				Debug.LogError("Can't start OFFLINE mode while connected!");
				return;
			}
			offline = value;
			room = null;
			if (value) Callback("OnConnectedToMaster");
		}
	}

	// Offline, callbacks come at once; from the cloud they come with the next frame.
	internal static void Callback(string message, params object[] args)
	{
		if (offline) EngineLoop.Broadcast(message, args);
		else EngineLoop.nextFrame.Add(() => EngineLoop.Broadcast(message, args));
	}

	public static bool ConnectToBestCloudServer(string gameVersion)
	{
		if (offline) return false;
		online = true;
		player.userId = AuthValues.UserId;
		Callback("OnConnectedToMaster");
		return true;
	}

	public static bool Reconnect() { return ConnectToBestCloudServer(null); }

	public static void Disconnect()
	{
		bool inRoom = room != null;
		// Offline mode stays on here, while PUN's Disconnect also turns offline mode off.
		online = insideLobby = false;
		room = null;
		GameObject[] left = roomObjects.ToArray();
		roomObjects.Clear();
		EngineLoop.nextFrame.Add(() =>
		{
			// Leaving cleans up what this client instantiated in the room, as PUN's auto clean-up does.
			foreach (GameObject g in left) UnityEngine.Object.Destroy(g);
			if (inRoom) EngineLoop.Broadcast("OnLeftRoom");
			EngineLoop.Broadcast("OnDisconnectedFromPhoton");
		});
	}

	public static bool JoinLobby()
	{
		insideLobby = true;
		Callback("OnJoinedLobby");
		return true;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		// roomName and typedLobby are ignored here, while PUN creates the room under the given
		// name in that lobby.
		return EnterRoom(new Room(roomOptions), true);
	}

	public static bool JoinRoom(string roomName)
	{
		if (offline) return EnterRoom(new Room(new RoomOptions()), false);
		Callback("OnPhotonJoinRoomFailed", new object[] { new object[] { (short)32758, "Game does not exist" } });
		return true;
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers = null)
	{
		if (offline) return EnterRoom(new Room(new RoomOptions()), false);
		Callback("OnPhotonRandomJoinFailed", new object[] { new object[] { (short)32760, "No match found" } });
		return true;
	}

	static bool EnterRoom(Room newRoom, bool created)
	{
		if (!connected || room != null) return false;
		room = newRoom;
		insideLobby = false;
		player.ID = 1;
		room.players.Add(player);
		if (created) Callback("OnCreatedRoom");
		Callback("OnJoinedRoom");
		return true;
	}

	// Every friend is answered offline: no other client is here.
	public static bool FindFriends(string[] friendsToFind)
	{
		Friends = friendsToFind.Select(id => new FriendInfo { Name = id }).ToList();
		Callback("OnUpdatedFriendList");
		return true;
	}

	/// <summary>
	/// This stub instantiates even when not connected or outside a room, where PUN logs an error
	/// and returns null. It also ignores group and data, which PUN sends along with the
	/// instantiation.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null)
	{
		GameObject g = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabName), position, rotation);
		foreach (PhotonView view in g.GetComponentsInChildren<PhotonView>(true)) view.owner = player;
		if (room != null) roomObjects.Add(g);
		return g;
	}
}
