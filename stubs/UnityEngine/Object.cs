// Stand-in for Unity's engine (UnityEngine): Object (destroyed == null, Destroy, Instantiate, FindObjectOfType), the serializer rules, Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool _destroyed;
		string _name;

		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => _name;
		internal virtual void SetName(string value) => _name = value;

		// A destroyed object compares equal to null and converts to false.
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a._destroyed, bn = b is null || b._destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		public override string ToString() => $"{name} ({GetType().FullName})";

		/// <summary>Deferred to the end of the frame.</summary>
		public static void Destroy(Object obj) { if (obj) EngineHost.DestroyQueue.Add(obj); }
		public static void DestroyImmediate(Object obj) { if (obj) Lifecycle.DestroyNow(obj); }

		public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object
		{
			foreach (var c in EngineHost.Components)
				if (c is T t && !c._destroyed && (includeInactive || c.gameObject.activeInHierarchy)) return t;
			return null;
		}

		public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false, default, default);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, default, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
			Clone(original, parent, true, position, rotation);

		/// <summary>
		/// Copies the whole hierarchy of a GameObject (or of a component's GameObject): fresh components,
		/// serialised fields copied with references inside the copy remapped, then serializer defaults;
		/// the copy keeps the original's local transform under the given parent and runs Awake/OnEnable
		/// at once if it ends up active.
		/// </summary>
		static T Clone<T>(T original, Transform parent, bool atWorld, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (!original || src == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(src, map);
			copy.name = src.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component sc && !(sc is Transform)) Serializer.CopyFields(sc, pair.Value, map, 0);
			foreach (var c in map.Values.OfType<Component>()) Serializer.ApplyDefaults(c, 0);
			copy.transform.Attach(parent);
			if (atWorld) { copy.transform.position = position; copy.transform.rotation = rotation; }
			Lifecycle.Refresh(copy);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, src.transform is RectTransform) { _activeSelf = src._activeSelf, layer = src.layer, tag = src.tag };
			go.transform.CopyFrom(src.transform);
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (var c in src._components)
			{
				if (c is Transform || c._destroyed) continue;
				var n = (Component)Serializer.New(c.GetType());
				go.Attach(n);
				map[c] = n;
			}
			foreach (var child in src.transform._children.ToArray())
				if (!child._destroyed) CloneTree(child.gameObject, map).transform.Attach(go.transform);
			return go;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	/// <summary>
	/// Unity's serializer rules: a field is serialised when it is public or [SerializeField], not static,
	/// readonly or [NonSerialized], and its type is a primitive, enum, string, UnityEngine* or [Serializable]
	/// struct, Object reference, non-abstract [Serializable] class of the game, or a List/array of those.
	/// A field typed object (stand-ins' own call arguments) copies its value as it is.
	/// </summary>
	static class Serializer
	{
		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

		static FieldInfo[] Fields(Type type)
		{
			if (_fields.TryGetValue(type, out var r)) return r;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType))
						list.Add(f);
			return _fields[type] = list.ToArray();
		}

		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

		static bool IsSerClass(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && t.IsClass && !t.IsAbstract && !t.IsGenericType
			&& t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);

		static bool IsSerializable(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(object) || typeof(Object).IsAssignableFrom(t)
			|| (t.IsValueType && ((t.Namespace ?? "").StartsWith("UnityEngine") || t.IsDefined(typeof(SerializableAttribute), false))) || IsSerClass(t)
			|| ((t.IsArray && t.GetArrayRank() == 1 || IsList(t)) && IsSerializable(Element(t)) && !IsList(Element(t)) && !Element(t).IsArray);

		internal static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (var f in Fields(dst.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
		}

		static object CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || depth > 10) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (t.IsArray || IsList(t))
			{
				var src = (IList)v;
				IList r = t.IsArray ? Array.CreateInstance(Element(t), src.Count) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < src.Count; i++)
				{
					var e = CopyValue(src[i], Element(t), map, depth + 1);
					if (t.IsArray) r[i] = e; else r.Add(e);
				}
				return r;
			}
			if (!IsSerClass(t)) return v;
			var copy = New(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}

		/// <summary>A null serialised [Serializable] class, list or array field gets a new empty one, recursively.</summary>
		internal static void ApplyDefaults(object obj, int depth)
		{
			if (depth > 7) return;
			foreach (var f in Fields(obj.GetType()))
			{
				Type t = f.FieldType;
				if (!t.IsArray && !IsList(t) && !IsSerClass(t)) continue;
				object v = f.GetValue(obj);
				if (v == null) f.SetValue(obj, v = t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t));
				if (IsSerClass(t)) ApplyDefaults(v, depth + 1);
			}
		}
	}

	/// <summary>Loads what the host registered; missing Sprite/AudioClip paths give a blank placeholder named after the path.</summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			if (EngineHost.Assets.TryGetValue(path, out var asset)) return asset as T;
			if (typeof(T) != typeof(Sprite) && typeof(T) != typeof(AudioClip)) return null;
			var placeholder = (T)Activator.CreateInstance(typeof(T));
			placeholder.name = path;
			EngineHost.Assets[path] = placeholder;
			return placeholder;
		}

		/// <summary>Every registered T at the path or below it, in registration order.</summary>
		public static T[] LoadAll<T>(string path) where T : Object =>
			EngineHost.Assets.Where(p => p.Key == path || p.Key.StartsWith(path + "/")).Select(p => p.Value).OfType<T>().ToArray();
	}
}
