using Xunit;

public class StartUpTests
{
	[Fact]
	public void FirstLaunchMakesAPlayerIdThatTheNextLaunchReadsBack()
	{
		string folder = Host.Folder();
		string first = Host.Play(folder, "GameController.uid", "GameController.newAcc", "GameController.UFO");
		string uid = first.Split('\n').First(l => l.StartsWith("GameController.uid = ")).Trim();
		Host.InOrder(first, "Analytics Success Success=com.example.survival", uid, "GameController.newAcc = True", "GameController.UFO = True", "Quit");
		Assert.DoesNotContain("Exception", first);
		Host.InOrder(Host.Play(folder, "GameController.uid", "GameController.newAcc"), uid, "GameController.newAcc = False");
	}
}
