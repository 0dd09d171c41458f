using UnityEngine;

public class TrapsAssetList : ScriptableObject
{
}
