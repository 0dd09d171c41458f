using UnityEngine;

public class ItemDrop : Objects
{
	public int quantity;
	public Vector3 force;

	public void Init(Vector3 pos, int xForce, int yForce, int quantity, int zone, bool track = true)
	{
		transform.position = pos;
		force = new Vector3(xForce, yForce, 0);
		this.quantity = quantity;
		this.zone = zone;
		if (track)
			GameController.instance.map.AddSpawned(this);
	}
}
