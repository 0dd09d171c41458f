/*
 * An asset type with no members of its own.
 */
using UnityEngine;

public class UnitsAssetList : ScriptableObject
{
}
