using System;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;


namespace Zensator
{
	/// <summary>
	/// Shared helpers for objects, ease curves, random numbers, input and screen conversions.
	/// </summary>
	public static class JUtil
	{
		static long _last_unique_id;

		/// <summary>
		/// Instantiates the prefab at Resources path under parent.
		/// </summary>
		public static GameObject CreateGameObject(string path, Transform parent)
		{
			return GameObject.Instantiate(Resources.Load<GameObject>(path), parent);
		}

		/// <summary>
		/// Ids count up from 1 for the whole run.
		/// </summary>
		public static long CreateUniqueId()
		{
			return Interlocked.Increment(ref _last_unique_id);
		}

		public static void DestroyAllChildren(Transform parent, bool immediate)
		{
			// Backwards, because DestroyImmediate takes the child out of the list at once.
			for (int i = parent.childCount - 1; i >= 0; --i)
			{
				var child = parent.GetChild(i).gameObject;
				if (immediate == true)
					GameObject.DestroyImmediate(child);
				else
					GameObject.Destroy(child);
			}
		}

		/// <summary>
		/// The curve at t (held to 0..1), scaled from start to end: start at t 0, end at t 1.
		/// </summary>
		public static float GetEaseCurveValue(eEaseCurveType type, float t, float end, float start)
		{
			t = Mathf.Clamp(t, 0.0f, 1.0f);
			float value = 0.0f;
			switch (type)
			{
				case eEaseCurveType.EaseInCubic:
					value = t * t * t;
					break;
				case eEaseCurveType.EaseInOutCubic:
					value = t < 0.5f ? 4.0f * t * t * t : 1.0f - (float)Math.Pow(2.0f - 2.0f * t, 3) / 2.0f;
					break;
				case eEaseCurveType.EaseInOutQuart:
					value = t < 0.5f ? 8.0f * t * t * t * t : 1.0f - (float)Math.Pow(2.0f - 2.0f * t, 4) / 2.0f;
					break;
				case eEaseCurveType.EaseInOutSine:
					value = (1.0f - (float)Math.Cos(Math.PI * t)) / 2.0f;
					break;
			}

			return start + (end - start) * value;
		}

		public static bool IsPointerOverUI()
		{
			return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
		}

		/// <summary>
		/// max is excluded.
		/// </summary>
		public static int RandomRange(int min, int max)
		{
			return UnityEngine.Random.Range(min, max);
		}

		/// <summary>
		/// Casts the main camera's ray through the screen point against the layers in layer_mask.
		/// </summary>
		public static bool RaycastScreen(Vector3 screen_point, out RaycastHit hit, int layer_mask)
		{
			var ray = Camera.main.ScreenPointToRay(screen_point);
			return Physics.Raycast(ray, out hit, float.PositiveInfinity, layer_mask);
		}

		/// <summary>
		/// The world point as a local position in the canvas rect, seen through camera.
		/// </summary>
		public static bool WorldToCanvasPosition(Canvas canvas, Vector3 world_point, out Vector2 position, Camera camera)
		{
			var screen_point = camera.WorldToScreenPoint(world_point);
			return RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.GetComponent<RectTransform>(), screen_point, camera, out position);
		}
	}
}
