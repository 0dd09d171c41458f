using UnityEngine;

// Keeps what would be playing; the engine here has no audio.
public class SoundController : MonoBehaviour
{
	public string music;
	public Sfx lastSfx;

	public void PlaySfx(Sfx sfx)
	{
		lastSfx = sfx;
	}

	public void PlayClick()
	{
		PlaySfx(Sfx.none);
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
