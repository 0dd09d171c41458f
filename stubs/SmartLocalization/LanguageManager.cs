// Stand-in for SmartLocalization's LanguageManager: starts in English and loads Resources/Languages/<code>.json (key to text).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace SmartLocalization
{
	public class LanguageManager
	{
		Dictionary<string, string> texts = new Dictionary<string, string>();

		public static LanguageManager Instance { get; } = new LanguageManager();

		public void ChangeLanguage(string languageCode)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", languageCode + ".json");
			texts = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
		}

		public string GetTextValue(string key) { return texts.TryGetValue(key, out string text) ? text : null; }
	}
}
