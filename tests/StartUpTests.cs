/*
 * Checks what a launch does with the save folder: a new player id written on the first launch and
 * read back on the next, a save marked as hack starting flagged until freed, and the Escape quit
 * prompt saving state.
 */
using Xunit;

public class StartUpTests
{
	/// <summary>
	/// Used by other test classes as well; it writes only a character.es holding "confirmhack":
	/// true, which makes launches in that folder start flagged.
	/// </summary>
	public static string FlaggedFolder()
	{
		string folder = Host.Folder();
		File.WriteAllText(Path.Combine(folder, "character.es"), "{\"confirmhack\":true}");
		return folder;
	}

	[Fact]
	public void FirstLaunchMakesAPlayerIdThatTheNextLaunchReadsBack()
	{
		string folder = Host.Folder();
		// A new folder is expected to report a new account and to store the player id tag before
		// quitting.
		string first = Host.CheckIn(folder, "! Analytics Success Success=com.example.survival", "GameController.newAcc = True", "GameController.UFO = True", "GameController.uid",
			"ES2.Exists character.es?&tag=_oid = True", "! Quit");
		Assert.DoesNotContain("Exception", first);
		// The second launch must read back the same uid and no longer report a new account.
		Host.CheckIn(folder, "GameController.uid = " + Host.Value(first, "GameController.uid"), "GameController.newAcc = False");
	}

	[Fact]
	public void ASaveMarkedAsHackStartsFlaggedUntilFreed()
	{
		string folder = FlaggedFolder();
		// The flag shows in the start event's HACK_ prefix, and FreeWilly clears it.
		Host.CheckIn(folder, "! Analytics HACK_Success Success=com.example.survival", "GameController.fingHacker = True", "GameController.Hacker = True", "GameController.FreeWilly", "GameController.fingHacker = False");
		// Freeing is saved, so the next launch logs the unprefixed event and is no longer flagged.
		Host.CheckIn(folder, "! Analytics Success Success=com.example.survival", "GameController.fingHacker = False");
	}

	[Fact]
	public void EscapeAsksToQuitAndYesSavesMarksSyncAndQuits()
	{
		string folder = Host.Folder();
		// No on the prompt keeps the game running without needing a sync. Yes quits, so the step
		// after it never runs and the uid never shows up.
		string output = Host.CheckIn(folder, "key Escape", "UI_YesNoPrompt.question = Quit?", "UI_YesNoPrompt.No", "GameController.NeedSync = False", "NetworkManager.Singleplayer",
			"UI_Inventory.AddToInventory 17 3", "key Escape", "UI_YesNoPrompt.yesText = Yes", "UI_YesNoPrompt.Yes", "! Quit", "GameController.uid");
		Assert.DoesNotContain("GameController.uid", output);
		// "Quit" must appear as exactly one whole line.
		Assert.Single(output.Split('\n'), "Quit");
		// The relaunch finds the sync marked as needed and the three items of id 17 kept.
		Host.CheckIn(folder, "GameController.NeedSync = True", "UI_Inventory.items = [17, 3]");
	}
}
