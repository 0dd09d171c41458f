public class SurvivalZoneController : Zone
{
	string SurvivalSave
	{
		get { return "survival_" + GameController.instance.playerSlot; }
	}

	// Entering starts a survival run, which is saved so that it can go on after a restart.
	public override void Init()
	{
		base.Init();
		if (!ES2.Exists(SurvivalSave))
			ES2.Save(Helpers.GetTimeStamp(), SurvivalSave);
	}

	public void DeleteSurvivalSave()
	{
		ES2.Delete(SurvivalSave);
	}
}
