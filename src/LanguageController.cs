/*
 * Captures every TextMeshProUGUI on Awake and saves each one's starting text as its localization
 * key. It then picks a language index from PlayerPrefs or, on first run, from the system language,
 * and passes the matching code to LanguageManager. Start and SwitchLanguage rewrite every captured
 * text from its saved key, and show the key itself when no translation exists. Translate gives the
 * same lookup-with-fallback for any string.
 */
using SmartLocalization;
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using TMPro;

public class LanguageController : MonoBehaviour
{
	TextMeshProUGUI[] textElements;
	LanguageManager lang;
	int currentLang;
	string[] keyArray;

	TMP_FontAsset englishFont;
	TMP_FontAsset currentFont;

	/// <summary>
	/// Indices stored in PlayerPrefs under current_lang point into this array, so reordering it
	/// changes what saved values mean.
	/// </summary>
	private string[] languages = {"en", "zh-CHT", "zh-CHS", "es", "pt"};
	private string language = "en";

	void Awake()
	{
		FindAllTMP ();

		// -1 marks that no choice has been saved yet, which triggers detection from the system
		// language.
		currentLang = PlayerPrefs.GetInt("current_lang", -1);

		if(currentLang == -1)
		{
			SystemLanguage systemLanguage = Application.systemLanguage;

			if(systemLanguage == SystemLanguage.ChineseTraditional)
				currentLang = 1;
			else if(systemLanguage == SystemLanguage.ChineseSimplified)
				currentLang = 2;
			else if(systemLanguage == SystemLanguage.Spanish)
				currentLang = 3;
			else if(systemLanguage == SystemLanguage.Portuguese)
				currentLang = 4;
			else
				currentLang = 0;

			PlayerPrefs.SetInt ("current_lang", currentLang);
		}

		lang = LanguageManager.Instance;

		// Index 0 is English, so the manager's language is left untouched; a stored 3, for
		// example, selects "es".
		if(currentLang != 0)
		{
			language = languages[currentLang % languages.Length];
			lang.ChangeLanguage (language);
		}
	}

	void FindAllTMP()
	{
		if(textElements == null)
		{
			// FindObjectsOfTypeAll also returns inactive objects, so hidden UI is captured too;
			// the null check makes the scan run once.
			textElements = (TextMeshProUGUI[])Resources.FindObjectsOfTypeAll(typeof(TextMeshProUGUI));

			keyArray = new string[textElements.Length];

			for(int i = 0; i < textElements.Length; i++)
			{
				// The font of the first element found is kept as englishFont.
				if(englishFont == null)
					englishFont = textElements [i].font;
				// Backup key in case we need to revert to Engish.
				keyArray[i] = textElements[i].text;
			}
		}
	}

	void Start()
	{
		LanguageUpdate(true);

		MyAnalytics.LogSuccess("StartLang_" + language);
	}

	public void SwitchLanguage()
	{
		// currentLang keeps growing and the modulo wraps it: after 4 ("pt") comes 5 % 5 = 0
		// ("en").
		currentLang += 1;

		language = languages[currentLang % languages.Length];

		lang.ChangeLanguage (language);

		// The reduced value is saved, so the stored index stays in 0–4.
		PlayerPrefs.SetInt ("current_lang", currentLang % languages.Length);

		LanguageUpdate();
	}

	public string Translate(string str)
	{
		// When no translation exists the input is returned unchanged.
		return lang.GetTextValue (str) == null ? str : lang.GetTextValue (str);
	}

	void LanguageUpdate(bool init = false)
	{
		for(int i = 0; i < textElements.Length; i++)
		{
			// Elements that started with empty text have no key and are skipped.
			if(keyArray[i] == string.Empty)
				continue;

			string value = lang.GetTextValue (keyArray [i]);

			if(value == null)
				textElements[i].text = keyArray[i];
			else
				textElements[i].text = value;
		}
	}
}
