using System.Collections.Generic;
using UnityEngine;

public class UI_PlayerList : MonoBehaviour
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

	public void ClearList()
	{
		players.Clear();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
