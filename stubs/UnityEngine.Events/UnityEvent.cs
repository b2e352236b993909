// Stand-in for Unity's events (UnityEngine.Events.UnityEvent): listeners added in code plus the calls a scene or prefab stores.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	/// <summary>
	/// Persistent calls are what the scene wiring holds: a target object and a method name (public or not) with an
	/// optional fixed argument; being serialised data, Instantiate copies them and points a target inside the copied
	/// hierarchy at its copy. Listeners added with AddListener are runtime only and are not copied, as in Unity.
	/// </summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		[Serializable]
		public class PersistentCall
		{
			public Object target;
			public string methodName;
			public object argument;
		}

		public List<PersistentCall> persistentCalls = new List<PersistentCall>();

		/// <summary>Stands in for the editor's wiring: with no argument, a one-parameter method gets the event's value.</summary>
		public void AddPersistentListener(Object target, string methodName, object argument = null)
		{
			persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
		}

		protected void InvokePersistent(object[] value)
		{
			foreach (PersistentCall call in persistentCalls.ToArray())
			{
				if (call.target == null)
					continue;
				object[] args = call.argument != null ? new[] { call.argument } : value;
				MethodInfo method = call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Array.ConvertAll(args, a => a.GetType()), null)
					?? call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
					?? throw new MissingMethodException(call.target.GetType().Name, call.methodName);
				method.Invoke(call.target, method.GetParameters().Length == 0 ? null : args);
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		List<Action> _listeners;

		public void AddListener(Action call) { (_listeners ??= new List<Action>()).Add(call); }

		public void RemoveAllListeners() { _listeners = null; }

		public void Invoke()
		{
			InvokePersistent(new object[0]);
			if (_listeners != null)
				foreach (Action a in _listeners.ToArray())
					a();
		}
	}

	[Serializable]
	public class UnityEvent<T> : UnityEventBase
	{
		List<Action<T>> _listeners;

		public void AddListener(Action<T> call) { (_listeners ??= new List<Action<T>>()).Add(call); }

		public void RemoveAllListeners() { _listeners = null; }

		public void Invoke(T value)
		{
			InvokePersistent(new object[] { value });
			if (_listeners != null)
				foreach (Action<T> a in _listeners.ToArray())
					a(value);
		}
	}
}
