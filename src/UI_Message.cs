/*
 * Stores the message text, then activates this panel.
 */
using UnityEngine;

public class UI_Message : MonoBehaviour
{
	public string text;

	public void Show(string message, bool important = false)
	{
		text = message;
		gameObject.SetActive(true);
	}
}
