// Stand-ins for the game's outside services: the ad network, cloud save behind a sign-in service, and the game's time and address server.
using System;
using UnityEngine;

public class AdManager
{
	public static AdManager instance = new AdManager();

	public bool AdIsReady() { return true; }

	public void ShowAdWithCallback(Action callback)
	{
		Console.WriteLine("Ad shown");
		callback?.Invoke();
	}

	public void Reset() { }
}

public class SocialController : MonoBehaviour
{
	public void SaveToCloud() { Console.WriteLine("SaveToCloud: no account is signed in"); }
}

public static class ServerCheck
{
	public static bool UPDATED = true;
	public static string MYIP = "127.0.0.1";

	public static long TS { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }
}
