// Stand-in for Unity's event system (UnityEngine.EventSystems): the current EventSystem with the host click of this frame, and the pointer-down handler.
using UnityEngine;

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		static EventSystem _current;

		/// <summary>The enabled EventSystem (null once it is destroyed).</summary>
		public static EventSystem current { get { return _current ? _current : null; } }

		GameObject _selected;
		bool _pointerOver;

		/// <summary>The object the host clicked this frame.</summary>
		public GameObject currentSelectedGameObject { get { return _selected; } }

		public bool IsPointerOverGameObject()
		{
			return _pointerOver;
		}

		void OnEnable()
		{
			_current = this;
		}

		void OnDisable()
		{
			if (_current == this)
				_current = null;
		}

		internal static void Press(GameObject go)
		{
			if (current == null)
				return;
			current._selected = go;
			current._pointerOver = true;
		}

		/// <summary>Called by the engine's frame loop at the end of each frame: the click state lasts one frame.</summary>
		internal static void EndFrame()
		{
			if (current == null)
				return;
			current._selected = null;
			current._pointerOver = false;
		}
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem)
		{
		}
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}
}
