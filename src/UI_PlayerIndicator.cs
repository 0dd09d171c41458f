using System.Collections.Generic;
using UnityEngine;

// Points at the other players in the game.
public class UI_PlayerIndicator : MonoBehaviour
{
	public List<PhotonPlayer> players = new List<PhotonPlayer>();

	public void Remove(PhotonPlayer player)
	{
		players.Remove(player);
	}

	public void Reset()
	{
		players.Clear();
	}
}
