// Stand-in for DOTween's shortcuts: with no renderer, each tween ends at once at its end value.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static void DOFade(this Image target, float endValue, float duration)
		{
			Color c = target.color;
			target.color = new Color(c.r, c.g, c.b, endValue);
		}

		public static void DOLocalRotate(this Transform target, Vector3 endValue, float duration) { target.localEulerAngles = endValue; }

		// A shake ends where it began.
		public static void DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut) { }
	}
}
