/*
 * Main-menu panel built on PlayerRoster's inherited players list. It records the uid and
 * connection flag, and empties the roster when the connection drops. Disconnected drops only the
 * entries for one userId. ShowFriendsList turns a null list into an empty one. MainMenu shows this
 * panel and hides the game HUD.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Menu : PlayerRoster
{
	public string uid;
	public bool connected;
	public GameObject friendsListButton;
	public List<FriendInfo> friends = new List<FriendInfo>();

	public void SetUID(string uid)
	{
		this.uid = uid;
	}

	public void MainMenu()
	{
		gameObject.SetActive(true);
		GameController.instance.hud.gameHud.SetActive(false);
	}

	public void Connected(bool connected)
	{
		this.connected = connected;
		if (!connected)
			players.Clear();
	}

	public void Disconnected(string userId)
	{
		players.RemoveAll(p => p.userId == userId);
	}

	public void HideFriendsListButton()
	{
		friendsListButton.SetActive(false);
	}

	public void ShowFriendsList(List<FriendInfo> list)
	{
		friends = list ?? new List<FriendInfo>();
	}

	public void ClearFriendsList()
	{
		friends = new List<FriendInfo>();
	}
}
