// Stand-in for TextMeshPro: a text label and its font asset, with nothing drawn.
using UnityEngine;

namespace TMPro
{
	public class TMP_FontAsset : ScriptableObject { }

	public class TextMeshProUGUI : MonoBehaviour
	{
		public string text = "";
		public TMP_FontAsset font;
	}
}
