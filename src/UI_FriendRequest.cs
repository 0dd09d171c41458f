using UnityEngine;

public class UI_FriendRequest : MonoBehaviour
{
	public void Clear()
	{
		gameObject.SetActive(false);
	}
}
