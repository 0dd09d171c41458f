using UnityEngine;

public class Objects : MonoBehaviour
{
	public int zone;

	// Pooled copies are handed back by deactivating them.
	public void Remove()
	{
		gameObject.SetActive(false);
	}
}
