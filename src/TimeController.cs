using UnityEngine;

public class TimeController : MonoBehaviour
{
	public bool dayTime = true;

	public void Reset()
	{
		dayTime = true;
	}
}
