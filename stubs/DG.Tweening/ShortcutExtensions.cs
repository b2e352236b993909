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

		static float Lerp(float a, float b, float p)
		{
			return a + (b - a) * p;
		}

		public static Tweener DOFade(this Graphic g, float endValue, float duration)
		{
			return To(g, duration, rel =>
			{
				float s = g.color.a, e = rel ? s + endValue : endValue;
				return p => { Color c = g.color; c.a = Lerp(s, e, p); g.color = c; };
			});
		}

		public static Tweener DOFade(this CanvasGroup cg, float endValue, float duration)
		{
			return To(cg, duration, rel =>
			{
				float s = cg.alpha, e = rel ? s + endValue : endValue;
				return p => cg.alpha = Lerp(s, e, p);
			});
		}

		public static Tweener DOFillAmount(this Image image, float endValue, float duration)
		{
			return To(image, duration, rel =>
			{
				float s = image.fillAmount, e = rel ? s + endValue : endValue;
				return p => image.fillAmount = Lerp(s, e, p);
			});
		}

		/// <summary>Types the text in: the first chars of the new string, growing with the progress, then all of it.</summary>
		public static Tweener DOText(this Text text, string endValue, float duration, bool richTextEnabled = true)
		{
			return To(text, duration, rel => p => text.text = endValue.Substring(0, (int)(endValue.Length * p)));
		}

		public static Tweener DOAnchorPos(this RectTransform rt, Vector2 endValue, float duration)
		{
			return To(rt, duration, rel =>
			{
				Vector2 s = rt.anchoredPosition, e = rel ? s + endValue : endValue;
				return p => rt.anchoredPosition = s + (e - s) * p;
			});
		}

		public static Tweener DOSizeDelta(this RectTransform rt, Vector2 endValue, float duration)
		{
			return To(rt, duration, rel =>
			{
				Vector2 s = rt.sizeDelta, e = rel ? s + endValue : endValue;
				return p => rt.sizeDelta = s + (e - s) * p;
			});
		}

		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
		{
			return To(t, duration, rel =>
			{
				Vector3 s = t.position, e = rel ? s + endValue : endValue;
				return p => t.position = s + (e - s) * p;
			});
		}

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return To(t, duration, rel =>
			{
				Vector3 s = t.localScale, e = rel ? s + endValue : endValue;
				return p => t.localScale = s + (e - s) * p;
			});
		}

		public static Tweener DOScaleX(this Transform t, float endValue, float duration)
		{
			return To(t, duration, rel =>
			{
				float s = t.localScale.x, e = rel ? s + endValue : endValue;
				return p => { Vector3 v = t.localScale; v.x = Lerp(s, e, p); t.localScale = v; };
			});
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
