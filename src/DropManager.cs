using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages the spawning and creating of items
/// </summary>
public class DropManager : Photon.MonoBehaviour {
	PhotonView photonView;
	private static DropManager _instance;
	private object[] zoneData = new object[2];
	List<DData> ddata = new List<DData>();

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static DropManager instance{
		get{
			return _instance;
		}
	}
	// Use this for initialization
	void Awake () {
		// The most recent Awake becomes the instance, and duplicates are not rejected.
		_instance = this;
		photonView = GetComponent<PhotonView>();
	}

	public static void LogDrop(int itemId, int quantity){
	}
	
	/// <summary>
	/// Floats an item from a unit death or offline/online
	/// </summary>
	/// <param name="pos">Position.</param>
	/// <param name="xForce">X force.</param>
	/// <param name="yForce">Y force.</param>
	/// <param name="item">Item.</param>
	/// <param name="quantity">Quantity.</param>
	/// <param name="zone">Zone.</param>
	/// <param name="localDrop">If set to <c>true</c> local drop.</param>
	public void DropItem(Vector3 pos, int xForce, int yForce, ItemAsset item, int quantity=1, int zone=0 ,bool localDrop = false){
		// Items without a prefab are ignored without any drop or error.
		if(item.prefab != null){

			// Local and offline drops come from the local pool. Online drops go to the master
			// client, which creates a networked object that every client sees.
			if(localDrop || PhotonNetwork.offlineMode){
				_DropItem(pos, xForce, yForce, item, quantity, zone);
			}else{
				// Only the item id is sent; the master client looks the asset up again in the item
				// list.
				photonView.RPC("RPCDropItem",PhotonTargets.MasterClient, pos, xForce, yForce, item.id, quantity, zone);
			}
		}
	}
	
	private void _DropItem(Vector3 pos, int xForce, int yForce, ItemAsset item, int quantity, int zone){
		GameObject droppedObject = FastPoolManager.GetPool(item.id, item.prefab).FastInstantiate();
		ItemDrop drops = droppedObject.GetComponent<ItemDrop>();
		drops.Init(pos, xForce, yForce, quantity, zone);
	}
	
	[PunRPC]
	private void RPCDropItem(Vector3 pos, int xForce, int yForce, int itemId, int quantity, int zone){
		try{
			ItemAsset item = GameController.instance.itemList.Item(itemId);
			GameObject itemObj = PhotonNetwork.Instantiate(item.prefab.name, pos, Quaternion.identity, 0);
			itemObj.GetComponent<ItemDrop>().Init(pos, xForce, yForce, quantity, zone, false);
		}catch(Exception) {
			// Any failure, such as an unknown id or a missing ItemDrop, is rethrown as a new
			// exception that carries only the item id.
			throw new Exception("RPC Drop Item ID: " + itemId);
		}
	}
	
	/// <summary>
	/// Places an item
	/// </summary>
	/// <param name="pos">Position.</param>
	/// <param name="item">Item.</param>
	/// <param name="zone">Zone.</param>
	/// <param name="left">If set to <c>true</c> left of player otherwise in front.</param>
	/// <param name="load">If set to <c>true</c> don't change position.</param>
	public void PlaceItem(Vector3 pos, ItemAsset item, int zone, bool left, bool load = false, int loadHP = -1, int loadAmmo = -1){
		if(!load){
			// New placements shift half a unit to the chosen side. Loaded placements keep their
			// saved position.
			pos.x += left ? -.5f : .5f;
		}
		
		if(PhotonNetwork.offlineMode){
			_PlaceItem(pos, item, zone, left, loadHP, loadAmmo);
		}else if(PhotonNetwork.isMasterClient){
			// The master client calls the handler directly instead of sending itself an RPC.
			RPCPlaceItem(pos, item.id, zone, left);
		}else{
			photonView.RPC("RPCPlaceItem",PhotonTargets.MasterClient, pos, item.id, zone, left);
		}
	}
	
	private void _PlaceItem(Vector3 pos, ItemAsset item, int zone, bool left, int loadHp, int loadAmmo){
		GameObject droppedObject = FastPoolManager.GetPool(item.id, item.prefab).FastInstantiate();
		// Both placement paths force z to 5, so offline and networked traps share one depth.
		pos.z = 5;
		droppedObject.transform.position = pos;
		Trap trap = droppedObject.GetComponent<Trap>();
		
		trap.Init(zone, left);
		// A value of -1 means there is no saved value, so the trap keeps its defaults.
		if(loadHp != -1){
			trap.LoadHP(loadHp);
		}
		if(loadAmmo != -1){
			if(trap is GunTrap){
				((GunTrap)trap).LoadSaveAmmo(loadAmmo);
			}
		}
	}
	
	[PunRPC]
	private void RPCPlaceItem(Vector3 pos, int itemId, int zone, bool left){
		
		// The shared buffer is passed as instantiation data, so remote copies receive the zone and
		// side too.
		zoneData[0] = zone;
		zoneData[1] = left;
		
		ItemAsset item = GameController.instance.itemList.Item(itemId);
		pos.z = 5;
		GameObject itemObj = PhotonNetwork.Instantiate(item.prefab.name, pos, Quaternion.identity, 0, zoneData);
		itemObj.transform.position = pos;
		Trap trap = itemObj.GetComponent<Trap>();
		trap.Init(zone, left);
		
		
	}
	
}
