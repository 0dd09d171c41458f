using UnityEngine;

public class BackgroundController : MonoBehaviour
{
	public void Reset()
	{
		transform.position = Vector3.zero;
	}
}
