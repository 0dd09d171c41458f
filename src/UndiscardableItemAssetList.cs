/*
 * An asset type with no members of its own.
 */
using UnityEngine;

public class UndiscardableItemAssetList : ScriptableObject
{
}
