/// <summary>
/// Player roster panel that can empty its players list or hide itself.
/// </summary>
public class UI_PlayerList : PlayerRoster
{
	public void ClearList()
	{
		players.Clear();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
