// The players that trades can be made with.
public class TradeController : PlayerRoster
{
	public void Clear()
	{
		players.Clear();
	}
}
