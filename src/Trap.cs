public class Trap : Objects
{
	public int maxHP = 100;
	public int hp;
	public bool left;

	public void Init(int zone, bool left)
	{
		this.zone = zone;
		this.left = left;
		hp = maxHP;
		GameController.instance.map.AddSpawned(this);
	}

	public void LoadHP(int hp)
	{
		this.hp = hp;
	}
}
