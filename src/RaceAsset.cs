using UnityEngine;

public class RaceAsset : ScriptableObject
{
}
