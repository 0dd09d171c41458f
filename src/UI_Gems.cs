using UnityEngine;
using UnityEngine.UI;

public class UI_Gems : MonoBehaviour
{
	public Text inGameGemCount;
}
