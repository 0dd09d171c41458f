/*
 * Static wrappers that send Unity Analytics custom events. Every method returns at once while the
 * static logging flag is false; otherwise it sends one event whose parameters come from its
 * arguments. The methods for clicks, failures, successes, purchases, token and coin buys and gem
 * use check GameController.fingHacker. When it is set, they send the same payload under the event
 * name prefixed with "HACK_". The other methods always use their plain event name. Apart from
 * logging no state is kept, and no instance is needed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class MyAnalytics : MonoBehaviour
{
	/// <summary>
	/// Static, so turning it off silences every method for the whole process.
	/// </summary>
	public static bool logging = true;

	/// <summary>
	/// type serves as both the event name and the parameter key: LogClick("Play") sends event
	/// "Click" with {Click: "Play"}, or "HACK_Click" when the flag is set.
	/// </summary>
	public static void LogClick(string click, string type = "Click")
	{
		if(!logging)
			return;

		if(GameController.fingHacker)
		{
			Analytics.CustomEvent ("HACK_" + type, new Dictionary<string, object>
				{
					{ type, click }
				});
		}
		else
		{
			Analytics.CustomEvent (type, new Dictionary<string, object>
				{
					{ type, click }
				});
		}
	}

	public static void LogTokenBuy(string item)
	{
		if(!logging)
			return;

		if(GameController.fingHacker)
		{
			Analytics.CustomEvent ("HACK_TokenBuy", new Dictionary<string, object>
				{
					{ "Item", item }
				});
		}
		else
		{
			Analytics.CustomEvent ("TokenBuy", new Dictionary<string, object>
				{
					{ "Item", item }
				});
		}
	}

	public static void LogCoinBuy(string item)
	{
		if(!logging)
			return;

		if(GameController.fingHacker)
		{
			Analytics.CustomEvent ("HACK_CoinBuy", new Dictionary<string, object>
				{
					{ "Item", item }
				});
		}
		else
		{
			Analytics.CustomEvent ("CoinBuy", new Dictionary<string, object>
				{
					{ "Item", item }
				});
		}
	}

	/// <summary>
	/// Sends the remaining gem count next to the item, so balances can be read from the event
	/// alone.
	/// </summary>
	public static void LogGemExchange(string item, int gemsLeft)
	{
		if(!logging)
			return;

		if(GameController.fingHacker)
		{
			Analytics.CustomEvent ("HACK_GemUse", new Dictionary<string, object>
				{
					{ "GemsLeft", gemsLeft },
					{ "Item", item }
				});
		}
		else
		{
			Analytics.CustomEvent ("GemUse", new Dictionary<string, object>
				{
					{ "GemsLeft", gemsLeft },
					{ "Item", item }
				});
		}
	}

	public static void LogWTF(string uid, string type)
	{
		if(!logging)
			return;

		Analytics.CustomEvent ("WTF_New2", new Dictionary<string, object>
			{
				{ "Type", type }
			});
	}

	public static void LogEquip(string equipment)
	{
		if(!logging)
			return;

		Analytics.CustomEvent ("Equip", new Dictionary<string, object>
			{
				{ "Equip", equipment }
			});
	}

	/// <summary>
	/// Id joins type and id: type "Sword" with id "3" gives Id "Sword_3", while Type stays "Sword".
	/// </summary>
	public static void LogUpgrade(string type, string id)
	{
		if(!logging)
			return;

		Analytics.CustomEvent ("Upgrade", new Dictionary<string, object>
			{
				{ "Type", type },
				{ "Id", type + "_" + id }
			});
	}

	public static void LogSurvivalCraft(string id)
	{
		if(!logging)
			return;

		Analytics.CustomEvent ("SurvivalCraft", new Dictionary<string, object>
			{
				{ "SurvivalCraft", id }
			});
	}

	public static void LogCraft(string id)
	{
		if(!logging)
			return;

		Analytics.CustomEvent ("Craft", new Dictionary<string, object>
			{
				{ "Craft", id }
			});
	}

	public static void LogCombine(string id)
	{
		if(!logging)
			return;

		Analytics.CustomEvent ("Combine", new Dictionary<string, object>
			{
				{ "Combine", id }
			});
	}

	public static void LogScreen(string screen)
	{
		if(!logging)
			return;

		Analytics.CustomEvent ("Screen", new Dictionary<string, object>
			{
				{ "Screen", screen }
			});
	}

	/// <summary>
	/// Uses the same naming scheme as LogClick: failType is both the event name and the key, and
	/// defaults to "Fail".
	/// </summary>
	public static void LogFail(string fail, string failType = "Fail")
	{
		if(!logging)
			return;

		if(GameController.fingHacker)
		{
			Analytics.CustomEvent ("HACK_" + failType, new Dictionary<string, object>
				{
					{ failType, fail }
				});
		}
		else
		{
			Analytics.CustomEvent (failType, new Dictionary<string, object>
				{
					{ failType, fail }
				});
		}
	}

	public static void LogDead(string level, string killedBy)
	{
		if(!logging)
			return;

		// The level gets a "lv_" prefix, so "5" is sent as "lv_5".
		Analytics.CustomEvent ("Dead", new Dictionary<string, object>
			{
				{ "level", "lv_" + level },
				{ "killedBy", killedBy }
			});
	}

	public static void LogAchievementClaim(string value)
	{
		if(!logging)
			return;

		Analytics.CustomEvent ("AchievementClaim", new Dictionary<string, object>
			{
				{ "AchievementClaim", value }
			});
	}

	public static void LogSuccess(string success)
	{
		if(!logging)
			return;

		if(GameController.fingHacker)
		{
			Analytics.CustomEvent ("HACK_Success", new Dictionary<string, object>
				{
					{ "Success", success }
				});
		}
		else
		{
			Analytics.CustomEvent ("Success", new Dictionary<string, object>
				{
					{ "Success", success }
				});
		}
	}

	public static void LogFBPID(string other)
	{
		if(!logging)
			return;

		Analytics.CustomEvent ("FBPostID", new Dictionary<string, object>
			{
				{ "PostID", other }
			});
	}

	/// <summary>
	/// All four values travel as strings, including the price, exactly as the caller formats them.
	/// </summary>
	public static void LogTransaction(string currency, string price, string title, string platform)
	{
		if(!logging)
			return;

		if(GameController.fingHacker)
		{
			Analytics.CustomEvent ("HACK_Purchase", new Dictionary<string, object>
				{
					{ "Currency", currency },
					{ "Price", price },
					{ "Title", title },
					{ "Platform", platform }
				});
		}
		else
		{
			Analytics.CustomEvent ("Purchase", new Dictionary<string, object>
				{
					{ "Currency", currency },
					{ "Price", price },
					{ "Title", title },
					{ "Platform", platform }
				});
		}
	}
}
