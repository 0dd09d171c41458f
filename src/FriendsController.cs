/*
 * Keeps a saved map from friend user id to nickname, stored with ES2 under one tag of the
 * character save path. Every change is saved at once. Refresh then either asks Photon about all
 * stored ids or, when none remain, clears the HUD friends list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FriendsController : MonoBehaviour {

	Dictionary<string, string> friendss = new Dictionary<string, string>();

	// Use this for initialization
	void Start () {
		Load();
	}
	
	public void Load(){
		if(ES2.Exists(Definitions.m_CharacterSavePath + "&tag=friendss")){
			friendss = ES2.LoadDictionary<string, string>(Definitions.m_CharacterSavePath +  "&tag=friendss");
		}else{
			// With no save present, the map is emptied so a reload keeps no stale entries.
			friendss.Clear();
		}	
	}
	
	public void AddFriend(string friend, string nickname = "", bool silent = false){
		if(friend == string.Empty) return;
		
		// Known ids are skipped, so an existing nickname is never overwritten here; UpdateFriend
		// does that.
		if(!friendss.ContainsKey(friend)){
			friendss.Add(friend, nickname);
			Save();
			
			if(!silent){
				Refresh();
			}
		}
	}
	
	public void Refresh(){
		if(HasFriends()){
			PhotonNetwork.FindFriends(this.Friends());
		}else{
			GameController.instance.hud.menu.ClearFriendsList();
		}
	}

	public string Nickname(string uid){
		if(friendss.ContainsKey(uid)){
			return friendss[uid].ToString();
		}
		return string.Empty;
	}
	
	public void Clear(){
		GameController.instance.sound.PlayClick();
		GameController.instance.hud.yesNoPrompt.ShowPrompt(GameController.instance.lang.Translate("Clear friends list?"), DeleteFriendsList, GameController.instance.lang.Translate("Yes"), null, GameController.instance.lang.Translate("No"));
	}
	
	/// <summary>
	/// Runs only as the Yes callback of the prompt shown by Clear, and removes the saved tag as
	/// well.
	/// </summary>
	private void DeleteFriendsList(){
		ES2.Delete(Definitions.m_CharacterSavePath + "&tag=friendss");
		friendss.Clear();
		this.Refresh();
	}
	
	public bool HasFriends(){
		return friendss.Count > 0;
	}
	
	public string[] Friends(){
		return friendss.Keys.ToArray();
	}
	
	public void UpdateFriend(string uid, string nick){
		if(friendss.ContainsKey(uid)){
			friendss[uid] = nick;
			Save();
		}
	}
	
	public bool IsFriend(string uid){
		return friendss.ContainsKey(uid);
	}

	public void RemoveFriend(string friend){
		// An unknown id still leads to a save and a refresh.
		friendss.Remove(friend);
		Save();
		Refresh();
	}
	
	private void Save(){
		ES2.Save<string, string>(friendss, Definitions.m_CharacterSavePath + "&tag=friendss");
	}
}
