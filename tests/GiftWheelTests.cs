/*
 * Tests the gift wheel end to end by running the built game as a separate process through Host.
 * Each script line is sent on standard input, lines written as "path = value" must come back in
 * that order, and "! text" lines are only expected, not sent. The shared spin script calls Spin
 * and then waits 12 before the next step. Angles, sprites and gift ids are read back from the
 * joined output with Host.Value, which takes the last line printed for a path.
 */
using System.Globalization;
using Xunit;

public class GiftWheelTests
{
	/// <summary>
	/// Sends Spin and then waits 12, with nothing expected back; the tests repeat or append it
	/// wherever a full spin is needed.
	/// </summary>
	static readonly string[] spin = { "UI_GiftSpinner.Spin", "wait 12" };

	// The time zone is chosen so that the player's date differs from UTC's now: the spin follows the player's midnight.
	[Fact]
	public void AFreeSpinIsOfferedOnceADayByThePlayersClock()
	{
		// At 10:00 UTC or later Kiritimati, at UTC+14, is already on the next date (11:00 UTC is
		// 01:00 there); before 10:00, Etc/GMT+12, which is UTC−12, is still on the previous date
		// (09:00 UTC is 21:00 there).
		string folder = Host.Folder(), zone = DateTime.UtcNow.Hour >= 10 ? "Pacific/Kiritimati" : "Etc/GMT+12";
		string output = Host.CheckWith("en_US.UTF-8", zone, folder, "NetworkManager.Singleplayer", "HudController.freeSpinButton.activeSelf = True", "UI_GiftSpinner.ShowDefaultSpin",
			"UI_GiftSpinner.Spin", "! Analytics Click Click=FreeSpin", "HudController.freeSpinButton.activeSelf = False", "wait 12", "ES2.Exists ph.es = False");
		Assert.DoesNotContain("TIME HACKER", output);
		// A second run in the same folder reads the first run's save, so the day's free spin must
		// already be used up.
		Host.CheckWith("en_US.UTF-8", zone, folder, "NetworkManager.Singleplayer", "HudController.freeSpinButton.activeSelf = False");
	}

	[Fact]
	public void TheWheelTurnsAndGivesTheGiftItStopsOn()
	{
		string[] gifts = Enumerable.Range(0, 12).Select(i => "UI_GiftSpinner.gifts[" + i + "].id").ToArray();
		string output = Host.Check(new[] { "UI_GiftSpinner.ShowDefaultSpin", "UI_GiftSpinner.mainContainer.activeSelf = True", "UI_GiftSpinner.giftImages[7].sprite", "UI_GiftSpinner.gifts[7].sprite",
			"UI_GiftSpinner.Spin", "! Analytics Click Click=FreeSpin", "UI_GiftSpinner.spinButton.activeSelf = False", "wait 12", "UI_GiftSpinner.spinner.localEulerAngles",
			"UI_GiftSpinner.giftContainers[5].localEulerAngles", "UI_Inventory.items" }.Concat(gifts).ToArray());
		Assert.Equal(Host.Value(output, "UI_GiftSpinner.gifts[7].sprite"), Host.Value(output, "UI_GiftSpinner.giftImages[7].sprite"));
		// The spinner turns in 30-degree steps: a printed angle of (0.0, 0.0, 3630.0) splits to
		// "3630.0)", parses to 3630 and gives 121 steps; the cast drops any fraction.
		int steps = (int)float.Parse(Host.Value(output, "UI_GiftSpinner.spinner.localEulerAngles").Split(", ")[2].TrimEnd(')'), CultureInfo.InvariantCulture) / 30;
		Assert.InRange(steps, 100, 149);
		// Gift container 5 is turned back by steps % 12 slots of 30 degrees, so 121 steps gives 1
		// slot and expects -30.0.
		Assert.Equal("(0.0, 0.0, " + (steps % 12 * -30) + ".0)", Host.Value(output, "UI_GiftSpinner.giftContainers[5].localEulerAngles"));
		// The gift stopped on is the one at index steps % 12, and the table gives how many of that
		// id the inventory must then hold.
		string gift = Host.Value(output, gifts[steps % 12]);
		int quantity = new Dictionary<string, int> { ["1"] = 50, ["2"] = 2, ["10"] = 1, ["12"] = 20, ["13"] = 1, ["14"] = 1, ["15"] = 1, ["17"] = 3, ["18"] = 10, ["19"] = 5 }[gift];
		Assert.Equal("[" + gift + ", " + quantity + "]", Host.Value(output, "UI_Inventory.items"));
	}

	[Fact]
	public void AFullInventoryStopsASpinAndFromTheFourthSpinAnAdComesFirst()
	{
		// Items 10 to 17 fill the inventory and all twelve wheel slots hold id 19; after the
		// refused spin, freeing 16 and 17 lets two spins bring id 19 to 10, and two more bring it
		// to 20.
		string output = Host.Check(Enumerable.Range(10, 8).Select(id => "UI_Inventory.AddToInventory " + id + " 1").Concat(new[] { "UI_GiftSpinner.ShowSpinWithItems " + string.Join(",", Enumerable.Repeat(19, 12)) })
			.Concat(spin).Concat(new[] { "HudController.message.text = Your inventory is full.", "UI_GiftSpinner.spinner.localEulerAngles = (0.0, 0.0, 0.0)", "UI_Inventory.RemoveItems 16 1", "UI_Inventory.RemoveItems 17 1" })
			.Concat(Host.Repeat(2, spin)).Concat(new[] { "UI_Inventory.items = [10, 1], [11, 1], [12, 1], [13, 1], [14, 1], [15, 1], [19, 10]" }).Concat(Host.Repeat(2, spin))
			.Concat(new[] { "! Analytics WTF_New2 Type=TimerHackerSpin_DOESNTWORK", "! Ad shown", "UI_Inventory.items = [10, 1], [11, 1], [12, 1], [13, 1], [14, 1], [15, 1], [19, 20]" }).ToArray());
		// Only three of the five Spin calls log a FreeSpin click, and one ad is shown in all.
		Assert.Equal(3, output.Split('\n').Count(l => l == "Analytics Click Click=FreeSpin"));
		Assert.Single(output.Split('\n'), "Ad shown");
	}

	[Fact]
	public void AnAdGivesOneSpinMoreAndHidingPlaysTheMusicOfWhereThePlayerIs()
	{
		// Hiding picks the music of where the player is: town at first, then day once Zone#1.Init
		// has run.
		string output = Host.Check(new[] { "UI_GiftSpinner.watchAdSpinButton.activeSelf = False", "UI_GiftSpinner.ShowDefaultSpin" }.Concat(spin).Concat(new[] { "UI_GiftSpinner.watchAdSpinButton.activeSelf = True",
			"UI_GiftSpinner.WatchAdForSpin", "! Ad shown", "UI_GiftSpinner.watchAdSpinButton.activeSelf = False", "UI_GiftSpinner.spinButton.activeSelf = True", "HudController.freeSpinButton.activeSelf = True" })
			.Concat(spin).Concat(new[] { "UI_GiftSpinner.watchAdSpinButton.activeSelf = False", "UI_GiftSpinner.Hide", "UI_GiftSpinner.mainContainer.activeSelf = False", "SoundController.music = town",
			"Zone#1.Init", "UI_GiftSpinner.Hide", "SoundController.music = day" }).ToArray());
		// The SpinAgain click, with an index from 0 to 3, must be printed on the line just before
		// Ad shown.
		Assert.Matches("Analytics Click Click=SpinAgain_[0-3]\nAd shown", output);
	}
}
