using UnityEngine;

public class UI_CharInfo : MonoBehaviour
{
	public string uid;

	public void SetUID()
	{
		uid = GameController.instance.uid;
	}
}
