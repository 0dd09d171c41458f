using UnityEngine;

public class UI_DeathCountDown : MonoBehaviour
{
	public void EndCountDown()
	{
		gameObject.SetActive(false);
	}
}
