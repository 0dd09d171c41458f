using UnityEngine;

public static class Definitions
{
	// Callers add "&tag=..." to name one value in the character save.
	public const string m_CharacterSavePath = "character.es?";
	public const string BuildVersion = "2.0.51";
	public const string VERSION = ".51";

	public const int kGameFullError = 32765;

	public const string kCheckConnectionText = "Please check your connection and try again.";
	public const string kGameFullText = "This game is full.";
	public const string kJoinedText = "%s joined the game";
	public const string kLeftText = "%s left the game";
	public const string kInventoryFullText = "Your inventory is full.";
	public const string kNotEnoughtGems = "Not enough gems.";
	public const string kNotEnoughToken = "Not enough tokens.";
	public const string kNotEnoughtCoins = "Not enough coins.";

	public static readonly Color m_FadedBlack = new Color(0, 0, 0, 0.5f);

	public static string HpStr(int hp) { return "HP +" + hp; }
	public static string MpStr(int mp) { return "MP +" + mp; }
	public static string StaminaStr(int stamina) { return "Stamina +" + stamina; }
	public static string AtkStr(int atk) { return "Atk +" + atk; }
	public static string MAtkStr(int matk) { return "M.Atk +" + matk; }
	public static string DefStr(int def) { return "Def +" + def; }
	public static string SpdStr(float speed) { return "Spd " + speed.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture); }
	public static string GemPrice(int gems) { return gems + " Gems"; }
	public static string TokenString(int tokens) { return tokens + " Tokens"; }
	public static string PriceString(int coins) { return coins + " Coins"; }

	// A fake purchase was recorded by GameController.PotentialPurchaseHack.
	public static bool FakeFuck()
	{
		return ES2.Exists("pp.es");
	}
}
