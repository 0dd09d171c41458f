using System.Collections.Generic;
using UnityEngine;

// The players that a component keeps track of, each once.
public class PlayerRoster : MonoBehaviour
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
}
