/*
 * Data asset holding survival and arena flags, referenced by Zone.zoneAsset.
 */
using UnityEngine;

public class ZoneAsset : ScriptableObject
{
	public bool survival;
	public bool arena;
}
