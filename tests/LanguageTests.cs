/*
 * Checks that the first launch takes its language from the machine locale given to Host.CheckWith,
 * that later launches keep a language chosen by switching, and how analytics events are named,
 * including a prefix for a flagged save. Each test hands Host a list of step strings. Bare names
 * read as calls or key presses, "path = value" pairs as expected values, and lines starting with
 * "!" as expected output lines.
 */
using Xunit;

public class LanguageTests
{
	[Fact]
	public void ASpanishMachineStartsInSpanishAndTheChoiceIsKept()
	{
		// The folder is shared by both launches, so the second launch can see the language chosen
		// during the first.
		string folder = Host.Folder();
		Host.CheckWith("es_ES.UTF-8", "UTC", folder, "! Analytics Success Success=StartLang_es", "TextMeshProUGUI#1.text = Un jugador", "GameController.lang.Translate Yes = Sí",
			"GameController.lang.Translate Unknown = Unknown", "key Escape", "UI_YesNoPrompt.question = ¿Salir?", "LanguageController.SwitchLanguage", "TextMeshProUGUI#1.text = Um jogador",
			"UI_IAP.confirmTitle.text = ", "LanguageController.SwitchLanguage", "TextMeshProUGUI#4.text = Friends", "GameController.lang.Translate Yes = Yes");
		// On a Spanish locale the first switch goes to Portuguese ("Um jogador") and the second to
		// English ("Friends"), so this relaunch starts in English and not in the locale's Spanish.
		Host.CheckWith("es_ES.UTF-8", "UTC", folder, "! Analytics Success Success=StartLang_en", "TextMeshProUGUI#1.text = Single Player");
	}

	[Theory]
	[InlineData("zh_TW.UTF-8", "zh-CHT", "單人遊戲")]
	[InlineData("zh_CN.UTF-8", "zh-CHS", "单人游戏")]
	[InlineData("pt_BR.UTF-8", "pt", "Um jogador")]
	[InlineData("fr_FR.UTF-8", "en", "Single Player")]
	public void TheFirstLaunchFollowsTheMachinesLanguage(string lang, string code, string label)
	{
		Host.CheckWith(lang, "UTC", Host.Folder(), "! Analytics Success Success=StartLang_" + code, "TextMeshProUGUI#1.text = " + label);
	}

	[Fact]
	public void PortugueseWrapsBackToEnglish()
	{
		string folder = Host.Folder();
		// From a Portuguese locale the switch cycle runs pt, then en, then zh-CHT, so two switches
		// end on Traditional Chinese.
		Host.CheckWith("pt_PT.UTF-8", "UTC", folder, "LanguageController.SwitchLanguage", "TextMeshProUGUI#1.text = Single Player", "LanguageController.SwitchLanguage", "TextMeshProUGUI#1.text = 單人遊戲");
		// The relaunch in the same folder starts in zh-CHT, the last language chosen, not in the
		// Portuguese of the locale.
		Host.CheckWith("pt_PT.UTF-8", "UTC", folder, "! Analytics Success Success=StartLang_zh-CHT");
	}

	[Fact]
	public void AnalyticsEventsCarryTheirParametersAndAFlaggedPlayersThePrefix()
	{
		string[] calls = { "MyAnalytics.LogUpgrade Weapon 3", "! Analytics Upgrade Type=Weapon, Id=Weapon_3", "MyAnalytics.LogDead 5 Slime", "! Analytics Dead level=lv_5, killedBy=Slime",
			"MyAnalytics.LogWTF u1 Check", "! Analytics WTF_New2 Type=Check" };
		string[] prefixed = { "MyAnalytics.LogClick Shop", "! Analytics {0}Click Click=Shop", "MyAnalytics.LogFail Oops IAP", "! Analytics {0}IAP IAP=Oops", "MyAnalytics.LogTokenBuy Stone",
			"! Analytics {0}TokenBuy Item=Stone", "MyAnalytics.LogCoinBuy Helm", "! Analytics {0}CoinBuy Item=Helm", "MyAnalytics.LogGemExchange Bow 7", "! Analytics {0}GemUse GemsLeft=7, Item=Bow",
			"MyAnalytics.LogTransaction USD 0.99 gg_2000 Windows", "! Analytics {0}Purchase Currency=USD, Price=0.99, Title=gg_2000, Platform=Windows" };
		// Each "{0}" is filled with "" for a normal folder and with "HACK_" for the flagged one,
		// so one list checks both the plain and the prefixed event names; the entries in calls
		// have no slot and are expected unchanged in both runs.
		Host.Check(calls.Concat(prefixed.Select(l => string.Format(l, ""))).ToArray());
		// A flagged save is expected to log even its start event with the prefix, before any of
		// the calls run.
		Host.CheckIn(StartUpTests.FlaggedFolder(), new[] { "! Analytics HACK_Success Success=StartLang_en" }.Concat(calls).Concat(prefixed.Select(l => string.Format(l, "HACK_"))).ToArray());
	}
}
