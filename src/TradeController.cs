using System.Collections.Generic;
using UnityEngine;

// The players that trades can be made with.
public class TradeController : MonoBehaviour
{
	public List<PhotonPlayer> players = new List<PhotonPlayer>();

	public void PlayerJoin(PhotonPlayer player)
	{
		if (!players.Contains(player))
			players.Add(player);
	}

	public void PlayerLeft(PhotonPlayer player)
	{
		players.Remove(player);
	}

	public void Clear()
	{
		players.Clear();
	}
}
