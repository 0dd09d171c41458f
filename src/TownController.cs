using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class TownController : MonoBehaviour
{
	public Transform entry;
	public HostPortal hostPortal;

	public void Init()
	{
		GameController.instance.map.myCurrentZone = -1;
		PhotonNetwork.player.SetCustomProperties(new Hashtable { { "zone", -1 } });
		GameController.instance.DeleteZoneSave();
		GameController.instance.sound.PlayTownMusic();
	}

	public void Reset()
	{
		hostPortal.ClearOldHostPortal(hostPortal.host);
	}
}
