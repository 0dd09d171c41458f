using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class Zone : MonoBehaviour
{
	public ZoneAsset zoneAsset;
	public Transform entryPoint;
	public bool enemiesActive;

	// The zone's index is its place among the map's zones, which follow the child order.
	public virtual void Init()
	{
		int index = transform.GetSiblingIndex();
		GameController.instance.map.myCurrentZone = index;
		PhotonNetwork.player.SetCustomProperties(new Hashtable { { "zone", index } });
		if (GameController.instance.player != null)
			GameController.instance.player.transform.position = entryPoint.position;
		// Only an offline start reads the saved zone back.
		if (PhotonNetwork.offlineMode)
			GameController.instance.SaveZone(index);
		enemiesActive = true;
	}

	public virtual void Reset()
	{
		enemiesActive = false;
	}

	public void RestartEnemies()
	{
		enemiesActive = true;
	}

	public void ResetRpcs()
	{
	}

	public void CheckEmptyZone()
	{
		int index = transform.GetSiblingIndex();
		foreach (PhotonPlayer p in PhotonNetwork.playerList)
			if (p.customProperties["zone"] is int zone && zone == index)
				return;
		Reset();
	}
}
