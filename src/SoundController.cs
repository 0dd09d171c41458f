using UnityEngine;

// Keeps which music would be playing; the engine here has no audio, so sound effects play nothing.
public class SoundController : MonoBehaviour
{
	public string music;

	public void PlaySfx(Sfx sfx)
	{
	}

	public void PlayClick()
	{
	}

	public void PlaySpinShop()
	{
		music = "spin";
	}

	public void PlayTownMusic()
	{
		music = "town";
	}

	public void PlayDayMusic()
	{
		music = "day";
	}

	public void PlayNightMusic()
	{
		music = "night";
	}
}
