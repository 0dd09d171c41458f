using System;

[Serializable]
public class Character
{
	public int race;
	public string nickname;
}
