// Stand-in for DOTween (DG.Tweening): the tween list the engine's frame loop advances, tweens, sequences and their settings.
using System.Collections.Generic;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	// Accepted for the calls that name them; every ease runs linear.
	public enum Ease { Linear, InSine, OutSine, OutQuad, InOutQuad, OutCubic, InOutCubic, InCirc, InOutCirc, InOutExpo, InBack }

	public enum LoopType { Restart, Yoyo }

	public static class DOTween
	{
		public static float timeScale = 1f;

		static readonly List<Tween> _tweens = new List<Tween>();

		public static Sequence Sequence()
		{
			return Add(new Sequence());
		}

		/// <summary>Kills the running tweens whose target is that object (not tweens nested in sequences).</summary>
		public static int Kill(object target, bool complete = false)
		{
			return KillWhere(t => ReferenceEquals(t.target, target), complete);
		}

		public static int KillAll(bool complete = false)
		{
			return KillWhere(t => true, complete);
		}

		static int KillWhere(System.Predicate<Tween> match, bool complete)
		{
			List<Tween> found = _tweens.FindAll(match);
			foreach (Tween t in found)
			{
				Detach(t);
				if (complete && t.loops >= 0)
				{
					t.Goto(t.FullDuration);
					t.onComplete?.Invoke();
				}
			}
			return found.Count;
		}

		internal static T Add<T>(T t) where T : Tween
		{
			t.active = true;
			_tweens.Add(t);
			return t;
		}

		internal static void Detach(Tween t)
		{
			t.active = false;
			_tweens.Remove(t);
		}

		/// <summary>
		/// Called by the engine's frame loop in its tween phase. Tweens made during this tick (in callbacks) start at
		/// the next one; a tween whose target was destroyed is dropped without its callbacks.
		/// </summary>
		internal static void Tick(float deltaTime)
		{
			float dt = deltaTime * timeScale;
			foreach (Tween t in _tweens.ToArray())
			{
				if (!t.active)
					continue;
				if (t.TargetDestroyed())
				{
					Detach(t);
					continue;
				}
				t.elapsed += dt;
				float time = t.elapsed - t.delay;
				if (time < 0)
					continue;
				bool done = time >= t.FullDuration;
				t.Goto(done ? t.FullDuration : time);
				if (!done)
					continue;
				Detach(t);
				try
				{
					t.onComplete?.Invoke();
				}
				catch (System.Exception e)
				{
					UnityEngine.Debug.LogException(e);
				}
			}
		}
	}

	public abstract class Tween
	{
		public TweenCallback onComplete;

		internal object target;
		internal float duration, delay, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal bool relative, active, started;

		internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

		/// <summary>Puts the tween at a time after its delay, with loops and yoyo folded in.</summary>
		internal void Goto(float time)
		{
			started = true;
			float local = time;
			if (duration > 0 && loops != 1)
			{
				int k = time >= FullDuration ? loops - 1 : (int)(time / duration);
				local = time - k * duration;
				if (loopType == LoopType.Yoyo && k % 2 == 1)
					local = duration - local;
			}
			Apply(System.Math.Clamp(local, 0f, duration));
		}

		internal abstract void Apply(float time);

		internal abstract bool TargetDestroyed();
	}

	/// <summary>A tween of one value: setup captures the start when the tween starts and returns the setter for progress 0..1.</summary>
	public sealed class Tweener : Tween
	{
		readonly System.Func<bool, System.Action<float>> _setup;
		System.Action<float> _apply;

		internal Tweener(object target, float duration, System.Func<bool, System.Action<float>> setup)
		{
			this.target = target;
			this.duration = duration;
			_setup = setup;
		}

		internal override void Apply(float time)
		{
			if (_apply == null)
				_apply = _setup(relative);
			_apply(duration > 0 ? time / duration : 1f);
		}

		internal override bool TargetDestroyed()
		{
			return target is UnityEngine.Object o && o == null;
		}
	}

	public sealed class Sequence : Tween
	{
		readonly List<Tween> _items = new List<Tween>();

		/// <summary>Runs the tween together with the ones joined before; the sequence lasts until the longest ends.</summary>
		public Sequence Join(Tween t)
		{
			DOTween.Detach(t);
			_items.Add(t);
			duration = System.Math.Max(duration, t.delay + t.FullDuration);
			return this;
		}

		internal override void Apply(float time)
		{
			foreach (Tween t in _items)
			{
				if (time >= t.delay || t.started)
					t.Goto(System.Math.Clamp(time - t.delay, 0f, t.FullDuration));
			}
		}

		internal override bool TargetDestroyed()
		{
			return _items.Exists(t => t.TargetDestroyed());
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops;
			t.loopType = loopType;
			return t;
		}

		public static T SetRelative<T>(this T t) where T : Tween
		{
			t.relative = true;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}
}
