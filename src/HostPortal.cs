using UnityEngine;

// The portal in town that leads into the zone where the room's host is.
public class HostPortal : MonoBehaviour
{
	public string host;
	public int zone = -1;

	public void CheckHostForPortal()
	{
		PhotonPlayer master = PhotonNetwork.masterClient;
		object hostZone = master.customProperties["zone"];
		host = master.userId;
		zone = hostZone == null ? -1 : (int)hostZone;
		gameObject.SetActive(zone != -1);
	}

	public void ClearOldHostPortal(string userId)
	{
		if (userId != host)
			return;
		host = null;
		zone = -1;
		gameObject.SetActive(false);
	}
}
