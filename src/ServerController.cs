using UnityEngine;

// Keeps the room in step through its PhotonView: the master's time, the game's start and zone resets.
public class ServerController : MonoBehaviour
{
	PhotonView photonView;

	void Awake()
	{
		photonView = GetComponent<PhotonView>();
	}

	public void GetTime(PhotonPlayer player)
	{
		photonView.RPC("RPCGetTime", PhotonTargets.MasterClient, player);
	}

	[PunRPC]
	void RPCGetTime(PhotonPlayer player)
	{
		photonView.RPC("RPCSetTime", player, GameController.instance.time.dayTime);
	}

	[PunRPC]
	void RPCSetTime(bool dayTime)
	{
		GameController.instance.time.dayTime = dayTime;
	}

	public void StartingGame()
	{
		photonView.RPC("RPCStartGame", PhotonTargets.All);
	}

	[PunRPC]
	void RPCStartGame()
	{
		GameController.instance.StartGame();
	}

	public void ResetZone(int zone)
	{
		photonView.RPC("RPCResetZone", PhotonTargets.All, zone);
	}

	[PunRPC]
	void RPCResetZone(int zone)
	{
		GameController.instance.map.ResetZone(zone);
	}
}
