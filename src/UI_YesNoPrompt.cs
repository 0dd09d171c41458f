/*
 * Yes/no dialog: ShowPrompt stores the question, both labels and both callbacks, then shows the
 * panel. Yes and No both go through Answer.
 */
using System;
using UnityEngine;

public class UI_YesNoPrompt : MonoBehaviour
{
	public string question;
	public string yesText;
	public string noText;

	Action yes;
	Action no;

	public void ShowPrompt(string question, Action yes, string yesText, Action no, string noText)
	{
		this.question = question;
		this.yes = yes;
		this.yesText = yesText;
		this.no = no;
		this.noText = noText;
		gameObject.SetActive(true);
	}

	public void Yes()
	{
		Answer(yes);
	}

	public void No()
	{
		Answer(no);
	}

	void Answer(Action answer)
	{
		// Hiding first lets the callback reopen this prompt.
		gameObject.SetActive(false);
		if (answer != null)
			answer();
	}
}
