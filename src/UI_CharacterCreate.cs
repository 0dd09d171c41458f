using UnityEngine;
using UnityEngine.UI;

public class UI_CharacterCreate : MonoBehaviour
{
	public RaceAsset[] races;
	public Text gemText;

	public RaceAsset RaceAssetAtIndex(int index)
	{
		return races[index];
	}

	public void UpdateGemText()
	{
		gemText.text = GameController.instance.goods.Gems.ToString();
	}
}
