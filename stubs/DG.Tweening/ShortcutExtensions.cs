// Stand-in for DOTween (DG.Tweening): the DO* shortcut calls on transforms, UI graphics and canvas groups.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		// target is what Kill(target) matches; setup gets SetRelative's flag when the tween starts.
		static Tweener To(object target, float duration, System.Func<bool, System.Action<float>> setup)
		{
			return DOTween.Add(new Tweener(target, duration, setup));
		}

		// A value tweened from where it is when the tween starts (endValue added to it when relative) to endValue.
		static Tweener ToFloat(object target, float duration, System.Func<float> get, System.Action<float> set, float endValue)
		{
			return To(target, duration, rel =>
			{
				float s = get(), e = rel ? s + endValue : endValue;
				return p => set(s + (e - s) * p);
			});
		}

		static Tweener ToVector(object target, float duration, System.Func<Vector3> get, System.Action<Vector3> set, Vector3 endValue)
		{
			return To(target, duration, rel =>
			{
				Vector3 s = get(), e = rel ? s + endValue : endValue;
				return p => set(s + (e - s) * p);
			});
		}

		public static Tweener DOFade(this Graphic g, float endValue, float duration)
		{
			return ToFloat(g, duration, () => g.color.a, a => { Color c = g.color; c.a = a; g.color = c; }, endValue);
		}

		public static Tweener DOFade(this CanvasGroup cg, float endValue, float duration)
		{
			return ToFloat(cg, duration, () => cg.alpha, a => cg.alpha = a, endValue);
		}

		public static Tweener DOFillAmount(this Image image, float endValue, float duration)
		{
			return ToFloat(image, duration, () => image.fillAmount, f => image.fillAmount = f, endValue);
		}

		/// <summary>Types the text in: the first chars of the new string, growing with the progress, then all of it.</summary>
		public static Tweener DOText(this Text text, string endValue, float duration, bool richTextEnabled = true)
		{
			return To(text, duration, rel => p => text.text = endValue.Substring(0, (int)(endValue.Length * p)));
		}

		public static Tweener DOAnchorPos(this RectTransform rt, Vector2 endValue, float duration)
		{
			return ToVector(rt, duration, () => rt.anchoredPosition, v => rt.anchoredPosition = v, endValue);
		}

		public static Tweener DOSizeDelta(this RectTransform rt, Vector2 endValue, float duration)
		{
			return ToVector(rt, duration, () => rt.sizeDelta, v => rt.sizeDelta = v, endValue);
		}

		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
		{
			return ToVector(t, duration, () => t.position, v => t.position = v, endValue);
		}

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return ToVector(t, duration, () => t.localScale, v => t.localScale = v, endValue);
		}

		public static Tweener DOScaleX(this Transform t, float endValue, float duration)
		{
			return ToFloat(t, duration, () => t.localScale.x, x => { Vector3 v = t.localScale; v.x = x; t.localScale = v; }, endValue);
		}

		static readonly System.Random _shakeRandom = new System.Random(1);

		/// <summary>
		/// Jumps between vibrato points per second around the start, each turned about half a turn from the last
		/// (give or take randomness degrees), shrinking to nothing with fadeOut; ends at the start.
		/// </summary>
		public static Tweener DOShakeAnchorPos(this RectTransform rt, float duration, float strength = 100, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
		{
			return To(rt, duration, rel =>
			{
				Vector2 s = rt.anchoredPosition;
				int n = System.Math.Max(1, (int)(vibrato * duration));
				Vector2[] pts = new Vector2[n + 1];
				double angle = _shakeRandom.NextDouble() * 360;
				for (int i = 1; i < n; i++)
				{
					float len = strength * (fadeOut ? 1f - (float)i / n : 1f);
					angle += 180 + (_shakeRandom.NextDouble() * 2 - 1) * randomness;
					double rad = angle * System.Math.PI / 180;
					pts[i] = new Vector2((float)System.Math.Cos(rad) * len, (float)System.Math.Sin(rad) * len);
				}
				return p =>
				{
					float f = p * n;
					int i = System.Math.Min((int)f, n - 1);
					Vector2 off = pts[i] + (pts[i + 1] - pts[i]) * (f - i);
					rt.anchoredPosition = s + (snapping ? new Vector2((float)System.Math.Round(off.x), (float)System.Math.Round(off.y)) : off);
				};
			});
		}

		/// <summary>Swings vibrato half-waves along punch from the start, dying out to the start at the end.</summary>
		public static Tweener DOPunchAnchorPos(this RectTransform rt, Vector2 punch, float duration, int vibrato = 10)
		{
			return To(rt, duration, rel =>
			{
				Vector2 s = rt.anchoredPosition;
				return p => rt.anchoredPosition = s + punch * ((float)System.Math.Sin(p * vibrato * System.Math.PI) * (1 - p));
			});
		}
	}
}
