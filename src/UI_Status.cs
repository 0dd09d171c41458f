/*
 * Status panel whose Reset deactivates its GameObject.
 */
using UnityEngine;

public class UI_Status : MonoBehaviour
{
	public void Reset()
	{
		gameObject.SetActive(false);
	}
}
