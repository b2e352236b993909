// Stand-in for Unity's engine (UnityEngine): GameObject, Component, Behaviour, MonoBehaviour (messages, coroutines) and the activation rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		Transform _transform;
		public int layer;
		/// <summary>
		/// Any string can be assigned here, while Unity's tag setter throws for a tag that is not
		/// defined in the project.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool rect)
		{
			this.name = name;
			_transform = rect ? new RectTransform() : new Transform();
			_transform._go = this;
			_components.Add(_transform);
			EngineHost.Objects.Add(this);
		}

		public Transform transform => _transform;
		public GameObject gameObject => this;
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => !_destroyed && _activeSelf && (_transform._parent == null || _transform._parent._go.activeInHierarchy);

		public void SetActive(bool value)
		{
			// A destroyed object is skipped silently here, whereas Unity throws a
			// MissingReferenceException when a destroyed GameObject is used.
			if (_destroyed || _activeSelf == value) return;
			_activeSelf = value;
			Lifecycle.Refresh(this);
		}

		internal void Attach(Component c)
		{
			c._go = this;
			_components.Add(c);
			EngineHost.Components.Add(c);
		}

		/// <summary>AddComponent&lt;RectTransform&gt; turns the Transform into a RectTransform.</summary>
		public T AddComponent<T>() where T : Component
		{
			if (typeof(T) == typeof(RectTransform))
			{
				if (!(_transform is RectTransform))
				{
					var rt = new RectTransform { _go = this };
					rt.CopyFrom(_transform);
					_transform.ReplaceWith(rt);
					_components[0] = _transform = rt;
				}
				return _transform as T;
			}
			var c = (T)Serializer.New(typeof(T));
			Attach(c);
			Serializer.ApplyDefaults(c, 0);
			c.Refresh();
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in _components) if (c is T t && !c._destroyed) return t;
			return default;
		}

		public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !g.activeInHierarchy) return;
			foreach (var c in g._components) if (c is T t && !c._destroyed) list.Add(t);
			foreach (var child in g._transform._children) Collect(child._go, includeInactive, list);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			for (var t = _transform; t != null; t = t._parent)
				if (includeInactive || t._go.activeInHierarchy)
				{
					var c = t._go.GetComponent<T>();
					if (c != null) return c;
				}
			return default;
		}
	}

	public class Component : Object
	{
		internal GameObject _go;
		internal bool _awoken, _on;

		public GameObject gameObject => _go;
		public Transform transform => _go.transform;
		internal override string GetName() => _go.name;
		internal override void SetName(string value) => _go.name = value;

		public T GetComponent<T>() => _go.GetComponent<T>();
		public T[] GetComponents<T>() => _go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>(bool includeInactive = false) => _go.GetComponentInParent<T>(includeInactive);

		internal virtual bool EnabledSelf => true;
		internal virtual void OnAwake() { }
		internal virtual void OnEngineEnable() { }
		internal virtual void OnEngineDisable() { }
		internal virtual void OnInactive() { }
		internal virtual void OnDestroying() { }

		/// <summary>Brings the component in line with its object's state: Awake once when first active, then enable/disable on changes.</summary>
		internal void Refresh()
		{
			if (_destroyed) return;
			if (!_awoken && _go.activeInHierarchy) { _awoken = true; OnAwake(); }
			bool on = !_destroyed && _go.activeInHierarchy && EnabledSelf;
			if (on != _on)
			{
				_on = on;
				if (on) OnEngineEnable(); else OnEngineDisable();
			}
			if (!_go.activeInHierarchy) OnInactive();
		}

		internal void Teardown()
		{
			if (_on) { _on = false; OnEngineDisable(); }
			OnDestroying();
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool _enabled = true;
		internal override bool EnabledSelf => _enabled;
		public bool enabled
		{
			get => _enabled;
			set { if (_enabled == value) return; _enabled = value; Refresh(); }
		}
	}

	/// <summary>Receives Awake, OnEnable, Start, Update, OnGUI, OnDisable and OnDestroy by name, whatever their access.</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool _started;

		internal override void OnAwake() => Lifecycle.Send(this, "Awake");
		internal override void OnEngineEnable() => Lifecycle.Send(this, "OnEnable");
		internal override void OnEngineDisable() => Lifecycle.Send(this, "OnDisable");
		internal override void OnInactive() => StopAllCoroutines();

		internal override void OnDestroying()
		{
			StopAllCoroutines();
			if (_awoken) Lifecycle.Send(this, "OnDestroy");
		}

		/// <summary>Runs the body up to its first yield at once; null (with an error line) on an inactive object.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);

		public Coroutine StartCoroutine(string methodName)
		{
			var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return Begin((IEnumerator)m.Invoke(this, null), methodName);
		}

		Coroutine Begin(IEnumerator routine, string methodName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
				return null;
			}
			var c = new Coroutine { _owner = this, _routine = routine, _name = methodName };
			EngineHost.Coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null && ReferenceEquals(routine._owner, this)) routine._done = true; }
		public void StopCoroutine(IEnumerator routine) => Stop(c => c._routine == routine);
		public void StopCoroutine(string methodName) => Stop(c => c._name == methodName);
		public void StopAllCoroutines() => Stop(c => true);
		void Stop(Func<Coroutine, bool> match) { foreach (var c in EngineHost.Coroutines) if (ReferenceEquals(c._owner, this) && match(c)) c._done = true; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	/// <summary>Resumes in the coroutine phase: after a frame for `yield return null` (or anything else), after the time for WaitForSeconds.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal string _name;
		internal bool _done;
		internal double _wakeAt;
		internal int _lastFrame;

		internal void Step()
		{
			_lastFrame = EngineHost.Frame;
			bool more;
			try { more = _routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { _done = true; return; }
			// A yielded Coroutine falls into the non-WaitForSeconds case and resumes after one
			// frame, unlike Unity, which waits until that nested coroutine has finished.
			_wakeAt = _routine.Current is WaitForSeconds w ? EngineHost.TimeNow + w._seconds : 0;
		}
	}

	static class Lifecycle
	{
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Calls the most derived parameterless method of that name, public or not; exceptions are logged.</summary>
		internal static void Send(Component target, string message)
		{
			var type = target.GetType();
			if (!_methods.TryGetValue((type, message), out var m))
			{
				for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				_methods[(type, message)] = m;
			}
			if (m == null) return;
			try
			{
				if (m.Invoke(target, null) is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		/// <summary>Awake/OnEnable/OnDisable for the object and its children, depth first, re-reading the state at each step.</summary>
		internal static void Refresh(GameObject g)
		{
			foreach (var c in g._components.ToArray()) c.Refresh();
			foreach (var child in g.transform._children.ToArray()) Refresh(child.gameObject);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed) return;
			if (obj is GameObject g)
			{
				var all = g.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
				foreach (var x in all) foreach (var c in x._components.ToArray()) c.Teardown();
				foreach (var x in all)
				{
					x._destroyed = true;
					foreach (var c in x._components) c._destroyed = true;
				}
				g.transform.Attach(null);
			}
			else if (obj is Component c)
			{
				// Destroying a Transform is ignored without any message here; Unity refuses it
				// too, but logs an error.
				if (c is Transform) return;
				c.Teardown();
				c._destroyed = true;
				c._go._components.Remove(c);
			}
			else obj._destroyed = true;
		}
	}
}
