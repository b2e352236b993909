// Stand-in for Unity's engine (UnityEngine): built-in components (camera, physics, renderers, particles, canvas, audio) and assets.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	/// <summary>Perspective camera looking along its forward axis; fieldOfView is vertical, aspect is Screen width / height.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		/// <summary>The first enabled camera, on an active object, tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (var c in EngineHost.Components)
					if (c is Camera cam && cam._on && cam.gameObject.tag == "MainCamera") return cam;
				return null;
			}
		}

		float TanHalf => MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		static float Aspect => (float)Screen.width / Screen.height;

		public Ray ScreenPointToRay(Vector3 pos)
		{
			var dir = new Vector3((pos.x / Screen.width * 2 - 1) * TanHalf * Aspect, (pos.y / Screen.height * 2 - 1) * TanHalf, 1);
			return new Ray(transform.position, transform.rotation * dir);
		}

		/// <summary>Pixels from the bottom-left corner; z is the depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((l.x / (l.z * TanHalf * Aspect) + 1) * 0.5f * Screen.width, (l.y / (l.z * TanHalf) + 1) * 0.5f * Screen.height, l.z);
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform => collider ? collider.transform : null;
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };

		/// <summary>Layer names are the ones the host registered; unknown names add nothing.</summary>
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (var n in layerNames) if (EngineHost.Layers.TryGetValue(n, out int i)) mask |= 1 << i;
			return mask;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		/// <summary>Nearest BoxCollider on an active object whose layer is in the mask, tested against its world bounds.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default;
			bool hit = false;
			foreach (var c in EngineHost.Components.ToArray())
				if (c is BoxCollider box && !box._destroyed && box.gameObject.activeInHierarchy && (layerMask & (1 << box.gameObject.layer)) != 0
					&& box.Hit(ray, out float d) && d <= maxDistance)
				{
					maxDistance = d;
					hit = true;
					hitInfo = new RaycastHit { collider = box, point = ray.GetPoint(d), distance = d };
				}
			return hit;
		}
	}

	public class Collider : Component { }

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>Ray against the axis-aligned box that holds the transformed collider box.</summary>
		internal bool Hit(Ray ray, out float distance)
		{
			Vector3 c = transform.TransformPoint(center), e = Vector3.Scale(size, transform.lossyScale) * 0.5f;
			Quaternion r = transform.rotation;
			Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
			float tmin = 0, tmax = float.MaxValue;
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				float ext = MathF.Abs(ax[i]) + MathF.Abs(ay[i]) + MathF.Abs(az[i]), o = ray.origin[i], d = ray.direction[i];
				if (MathF.Abs(d) < 1e-8f)
				{
					if (o < c[i] - ext || o > c[i] + ext) return false;
					continue;
				}
				float t1 = (c[i] - ext - o) / d, t2 = (c[i] + ext - o) / d;
				tmin = MathF.Max(tmin, MathF.Min(t1, t2));
				tmax = MathF.Min(tmax, MathF.Max(t1, t2));
				if (tmin > tmax) return false;
			}
			distance = tmin;
			return true;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
		public void SetColor(string name, Color value) => _colors[name] = value;
	}

	/// <summary>material is this renderer's own instance, made on first use.</summary>
	public class Renderer : Component
	{
		Material _material;
		public Material material { get => _material ??= new Material { name = name + " (Instance)" }; set => _material = value; }
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Sprite : Object { }

	public class AudioClip : Object
	{
		public float length;
	}

	public class TextAsset : Object
	{
		readonly byte[] _bytes;
		public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text); }
		public TextAsset(byte[] bytes) { _bytes = bytes; }
		public string text => Encoding.UTF8.GetString(_bytes);
		public byte[] bytes => _bytes;
	}

	/// <summary>Plays for `duration` seconds of frame time, then stops; starts by itself when enabled if playOnAwake.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public bool playOnAwake = true;
		float _time;
		bool _playing, _paused;

		public bool isPlaying => _playing && !_paused;
		public bool isPaused => _paused;

		IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

		public void Play(bool withChildren = true)
		{
			foreach (var ps in Systems(withChildren))
			{
				if (!ps._playing) { ps._playing = true; ps._time = 0; }
				ps._paused = false;
			}
		}

		public void Pause(bool withChildren = true) { foreach (var ps in Systems(withChildren)) ps._paused = ps._playing; }
		public void Stop(bool withChildren = true) { foreach (var ps in Systems(withChildren)) ps._playing = ps._paused = false; }

		internal override void OnEngineEnable() { if (playOnAwake) Play(false); }
		internal override void OnEngineDisable() => Stop(false);

		internal void Advance(float deltaTime)
		{
			if (isPlaying && (_time += deltaTime) >= duration) _playing = false;
		}
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public Camera worldCamera;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
	}

	/// <summary>The speaker: each clip played writes one line "Sound: NAME" (" (loop)" for a looping Play) to the console; a muted or silent source writes nothing.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public float volume = 1f;
		bool _playing;
		double _start;

		public bool isPlaying => _playing && clip != null && (loop || EngineHost.TimeNow - _start < clip.length);

		public void Play()
		{
			if (clip == null || !Ready()) return;
			_playing = true;
			_start = EngineHost.TimeNow;
			if (!mute && volume > 0) Console.WriteLine($"Sound: {clip.name}{(loop ? " (loop)" : "")}");
		}

		public void Stop() => _playing = false;

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null && Ready() && !mute && volume * volumeScale > 0) Console.WriteLine($"Sound: {clip.name}");
		}

		bool Ready()
		{
			if (!_on) Debug.LogWarning("Can not play a disabled audio source");
			return _on;
		}
	}
}
