/*
 * Collects the child Zone components on Awake and acts as a front for them. Bulk calls such as
 * RestartEnemies, ResetRpcs, CheckEmptyZone and Reset loop over every zone, and the indexed
 * accessors return one zone or its entry point. myCurrentZone holds the index of the occupied
 * zone, with -1 meaning none. The survival and arena checks and CurrentZone test for -1 before
 * indexing. spawned tracks objects added through AddSpawned so that Reset can remove them.
 */
using CreativeSpore.SuperTilemapEditor;
using System.Linq;
using System.Collections.Generic;
using System;
using UnityEngine;

public class Map : MonoBehaviour
{
	#region Variables
	#region Public / Serialized
	public Tilemap map;
	public Transform townEntry;
	public List<Objects> spawned = new List<Objects>();
	/// <summary>
	/// -1 means no zone; any other value must be a valid index into zones.
	/// </summary>
	public int myCurrentZone = -1;
	#endregion
	#region Components
	#endregion
	#region GameObjects
	#endregion
	#region Read-only
	#endregion
	#region Private / Non-Serialized
	/// <summary>
	/// Replaced in Awake by the children found through GetComponentsInChildren, so zone indices
	/// follow that lookup order.
	/// </summary>
	[SerializeField]Zone[] zones;

	#endregion
	#endregion
	#region Properties
	public bool InSurvivalZone
	{
		get
		{
			// The -1 check comes first so CurrentZone is never null when zoneAsset is read.
			return myCurrentZone != -1 && CurrentZone.zoneAsset.survival;
		}
	}

	public bool InSurvivalArena
	{
		get
		{
			return myCurrentZone != -1 && CurrentZone.zoneAsset.arena;
		}
	}

	public void RestartEnemies()
	{
		for(int i = 0; i < zones.Length; i++)
			zones[i].RestartEnemies();
	}
		
	public Zone CurrentZone
	{
		get
		{
			return myCurrentZone == -1 ? null : zones[myCurrentZone];
		}
	}
	#endregion
	#region Behavior Methods
	#region Startup Methods
	void Awake()
	{
		zones = GetComponentsInChildren<Zone>();
	}

	// Use this for initialization
	void Start()
	{
	}
	#endregion // Startup Methods
	#region Opperation Methods
	public void ResetRpcs()
	{
		for(int i = 0; i < zones.Length; i++)
			zones[i].ResetRpcs();
	}

	public void Reset()
	{
		// Steps run in order: the current zone is cleared, live spawned objects are removed (null
		// or inactive ones are skipped), the list is emptied, and then every zone is reset.
		myCurrentZone = -1;

		for(int i = 0; i < spawned.Count; i++)
			if(spawned[i] != null && spawned[i].gameObject.activeInHierarchy)
				spawned[i].Remove();

		spawned.Clear();

		for(int i = 0; i < zones.Length; i++)
			ResetZone(i);
	}

	public void Delete()
	{
		// Relies on every zone whose asset is marked survival being a SurvivalZoneController,
		// since the cast is unchecked.
		for(int i = 0; i < zones.Length; i++)
			if(zones[i].zoneAsset.survival)
				((SurvivalZoneController)zones[i]).DeleteSurvivalSave();
	}

	public void AddSpawned(Objects obj)
	{
		// Duplicates are ignored, so Reset calls Remove at most once per object.
		if(!spawned.Contains(obj))
			spawned.Add(obj);
	}

	public void ResetZone(int zone)
	{
		zones[zone].Reset();
	}

	/// <summary>
	/// Callers must pass an index from 0 to zones.Length - 1; there is no range check.
	/// </summary>
	public Zone Zone(int i)
	{
		return zones[i];
	}

	public Vector3 ZoneEntryPoint(int zone)
	{
		return zones[zone].entryPoint.position;
	}

	public bool InArena()
	{
		if(myCurrentZone == -1)
			return false;

		return CurrentZone.zoneAsset.arena;
	}

	public void CheckEmptyZone()
	{
		for(int i = 0; i < zones.Length; i++)
			zones[i].CheckEmptyZone();
	}
	#endregion // Operation Methods
	#endregion // Behavior Methods
}
