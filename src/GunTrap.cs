public class GunTrap : Trap
{
	public int ammo;

	public void LoadSaveAmmo(int ammo)
	{
		this.ammo = ammo;
	}
}
