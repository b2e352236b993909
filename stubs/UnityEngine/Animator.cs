// Stand-in for Unity's engine (UnityEngine): Animator driven by an AnimatorController the host builds in code.
//
// Building a controller (host side):
//   var c = new AnimatorController { name = "Enemy" };          // the first state added is the default one,
//   c.AddState("Enemy_Ready", 1f);                              // unless defaultState names another.
//   c.AddState("Enemy_Move", 0.8f, loop: true);
//   c.AddState("Enemy_Attack", 0.6f, next: "Enemy_Move").AddEvent(0.3f, "OnAttack");
//   c.AddState("Enemy_DeathMotion", 1.2f);                      // neither loop nor next: holds at its end
//   c.AddTransition("Enemy_Ready", "Move", "Enemy_Move");       // from a state, on a trigger, to a state
//   c.AddTransition(null, "DeadMotion", "Enemy_DeathMotion");   // null = from any state (never to itself)
//   go.AddComponent<Animator>().runtimeAnimatorController = c;
// A state's name is its clip name. Time runs at deltaTime x speed (speed 0 freezes everything);
// normalizedTime = time / length and keeps growing past 1 (a looping state counts its loops, a held state
// just goes on). A state with a next state stays visible for the frame in which it reaches its end, then
// the next frame moves on. Events fire once per pass of their time, calling the named parameterless method,
// public or not, on every MonoBehaviour of the animator's own GameObject. SetTrigger takes the first
// matching transition at once, or is dropped. Enabling or disabling the animator (or its object) resets
// it to the default state, as Unity does.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimatorController : Object
	{
		public string defaultState;
		public readonly List<State> states = new List<State>();
		public readonly List<Transition> transitions = new List<Transition>();

		public State AddState(string clipName, float length, bool loop = false, string next = null)
		{
			var s = new State(clipName, length, loop, next);
			states.Add(s);
			return s;
		}

		public AnimatorController AddTransition(string fromState, string trigger, string toState)
		{
			transitions.Add(new Transition { from = fromState, trigger = trigger, to = toState });
			return this;
		}

		internal State Find(string stateName) => states.Find(s => s.name == stateName);

		public sealed class State
		{
			public readonly string name, next;
			public readonly float length;
			public readonly bool loop;
			public readonly List<(float time, string method)> events = new List<(float, string)>();
			internal readonly AnimationClip clip;

			internal State(string name, float length, bool loop, string next)
			{
				this.name = name; this.length = length; this.loop = loop; this.next = next;
				clip = new AnimationClip { name = name };
			}

			public State AddEvent(float time, string method)
			{
				events.Add((time, method));
				return this;
			}
		}

		public sealed class Transition
		{
			public string from, trigger, to;
		}
	}

	public class AnimationClip : Object { }

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; internal set; }
	}

	public class Animator : Behaviour
	{
		public AnimatorController runtimeAnimatorController;
		float _speed = 1f, _time;
		bool _fresh;
		AnimatorController.State _state;

		public float speed { get => _speed; set => _speed = value; }

		AnimatorController.State Current
		{
			get
			{
				var c = runtimeAnimatorController;
				if (_state == null && c != null && c.states.Count > 0) Enter(c.Find(c.defaultState) ?? c.states[0]);
				return _state;
			}
		}

		void Enter(AnimatorController.State s)
		{
			_state = s;
			_time = 0;
			_fresh = true;
		}

		internal override void OnEngineEnable() => _state = null;
		internal override void OnEngineDisable() => _state = null;

		public void SetTrigger(string name)
		{
			var s = Current;
			if (s == null) return;
			var t = runtimeAnimatorController.transitions.Find(x => x.trigger == name && (x.from == s.name || (x.from == null && x.to != s.name)));
			var to = t == null ? null : runtimeAnimatorController.Find(t.to);
			if (to != null) Enter(to);
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
			Current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = _state.clip } };

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Current == null ? default :
			new AnimatorStateInfo { normalizedTime = _time / System.MathF.Max(_state.length, 1e-4f) };

		internal void Advance(float deltaTime)
		{
			var s = Current;
			float d = deltaTime * _speed;
			if (s == null || d <= 0) return;
			if (!s.loop && s.next != null && _time >= s.length)
			{
				var n = runtimeAnimatorController.Find(s.next);
				if (n != null) Enter(s = n);
			}
			float from = _fresh ? -1e-6f : _time;
			_time += d;
			_fresh = false;
			foreach (var (time, method) in s.events.ToArray())
			{
				int k = s.loop && s.length > 0 ? System.Math.Max(0, (int)(from / s.length)) : 0;
				for (float at = time + k * s.length; at <= _time; at = time + ++k * s.length)
				{
					if (at > from)
						foreach (var mb in gameObject.GetComponents<MonoBehaviour>()) Lifecycle.Send(mb, method);
					if (_state != s || !s.loop || s.length <= 0) break;
				}
				if (_state != s) return;
			}
		}
	}
}
