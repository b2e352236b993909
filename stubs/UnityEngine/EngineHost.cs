// Stand-in for Unity's engine (UnityEngine): EngineHost, the host-facing entry that loads the scene and runs the frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// What the Unity player does around the game: scene load, the frame loop, resources, layers and input.
	/// A frame runs Start, Update, coroutines, animators, particles, tweens, OnGUI, deferred destroys, then
	/// ends the EventSystem's frame and clears the one-frame input.
	/// </summary>
	public static class EngineHost
	{
		public static float FixedStep = 1f / 30f;
		public static int ScreenWidth = 1280, ScreenHeight = 720;
		/// <summary>Application.dataPath.</summary>
		public static string DataPath = Directory.GetCurrentDirectory();

		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Component> Components = new List<Component>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		internal static readonly List<Object> DestroyQueue = new List<Object>();
		internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
		internal static readonly Dictionary<string, int> Layers = new Dictionary<string, int>();
		internal static double TimeNow;
		internal static int Frame;

		public static bool QuitRequested { get; internal set; }
		public static string LastGuiLabel { get; internal set; }
		public static IEnumerable<GameObject> AllObjects => Objects.Where(o => !o._destroyed).ToArray();

		public static void RegisterLayer(string name, int index) => Layers[name] = index;
		public static void RegisterResource(string path, Object asset) => Assets[path] = asset;

		/// <summary>Gives the (inactive) root's hierarchy the serializer defaults, then activates it.</summary>
		public static void LoadScene(GameObject root)
		{
			foreach (var c in root.GetComponentsInChildren<Component>(true)) Serializer.ApplyDefaults(c, 0);
			if (root.activeSelf) Lifecycle.Refresh(root); else root.SetActive(true);
		}

		public static void Step()
		{
			Frame++;
			TimeNow += FixedStep;
			float dt = Time.deltaTime;

			for (bool any = true; any;)
			{
				any = false;
				foreach (var mb in Live<MonoBehaviour>())
					if (mb._on && !mb._started && !mb._destroyed) { mb._started = any = true; Lifecycle.Send(mb, "Start"); }
			}
			foreach (var mb in Live<MonoBehaviour>()) if (mb._on && mb._started && !mb._destroyed) Lifecycle.Send(mb, "Update");

			foreach (var c in Coroutines.ToArray())
				if (!c._done && !c._owner._destroyed && c._owner.gameObject.activeInHierarchy && c._lastFrame != Frame && TimeNow + 1e-5 >= c._wakeAt)
					c.Step();

			foreach (var a in Live<Animator>()) if (a._on && !a._destroyed) a.Advance(dt);
			foreach (var ps in Live<ParticleSystem>()) if (!ps._destroyed && ps.gameObject.activeInHierarchy) ps.Advance(dt);
			try { DG.Tweening.DOTween.Tick(dt); } catch (Exception e) { Debug.LogException(e); }

			LastGuiLabel = null;
			foreach (var mb in Live<MonoBehaviour>()) if (mb._on && !mb._destroyed) Lifecycle.Send(mb, "OnGUI");

			for (int i = 0; i < DestroyQueue.Count; i++) Lifecycle.DestroyNow(DestroyQueue[i]);
			DestroyQueue.Clear();
			Objects.RemoveAll(o => o._destroyed);
			Components.RemoveAll(c => c._destroyed);
			Coroutines.RemoveAll(c => c._done || c._owner._destroyed);

			UnityEngine.EventSystems.EventSystem.EndFrame();
			Input.MouseDown = false;
			Input.KeysDown.Clear();
		}

		static T[] Live<T>() where T : Component => Components.OfType<T>().Where(c => !c._destroyed).ToArray();

		/// <summary>Steps until that much frame time has passed.</summary>
		public static void Run(float seconds)
		{
			double end = TimeNow + seconds - 1e-6;
			while (TimeNow < end) Step();
		}

		/// <summary>The button is down for the next frame only; the position stays.</summary>
		public static void SetMouse(Vector3 screenPosition, bool buttonDown)
		{
			Input.MousePosition = screenPosition;
			Input.MouseDown = buttonDown;
		}

		public static void PressKey(KeyCode key) => Input.KeysDown.Add(key);

		public static void HoldKey(KeyCode key, bool held)
		{
			if (held) Input.KeysHeld.Add(key); else Input.KeysHeld.Remove(key);
		}

		/// <summary>Drops every object without messages and clears resources, layers, input, time and tweens; Random is seeded with 0.</summary>
		public static void Reset()
		{
			DG.Tweening.DOTween.KillAll();
			DG.Tweening.DOTween.timeScale = 1f;
			foreach (var o in Objects)
			{
				o._destroyed = true;
				foreach (var c in o._components) c._destroyed = true;
			}
			Objects.Clear();
			Components.Clear();
			Coroutines.Clear();
			DestroyQueue.Clear();
			Assets.Clear();
			Layers.Clear();
			Input.MousePosition = Vector3.zero;
			Input.MouseDown = false;
			Input.KeysDown.Clear();
			Input.KeysHeld.Clear();
			TimeNow = 0;
			Frame = 0;
			QuitRequested = false;
			LastGuiLabel = null;
			Random.InitState(0);
		}
	}
}
