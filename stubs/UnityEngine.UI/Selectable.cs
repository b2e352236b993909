// Stand-in for Unity UI (UnityEngine.UI): the controls (Button, Toggle, Slider, InputField, Dropdown) and their shared Selectable state.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
		public float colorMultiplier, fadeDuration;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;
		public ColorBlock colors;

		/// <summary>What a click needs: enabled, active in the hierarchy, interactable, and no parent CanvasGroup blocking interaction.</summary>
		internal bool Clickable()
		{
			if (!enabled || !gameObject.activeInHierarchy || !interactable)
				return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && !group.interactable)
					return false;
			}
			return true;
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool _isOn;

		/// <summary>Setting a new value raises onValueChanged.</summary>
		public bool isOn
		{
			get { return _isOn; }
			set
			{
				if (_isOn == value)
					return;
				_isOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Slider : Selectable
	{
		public float value;
	}

	public class InputField : Selectable
	{
		public string text = "";
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		public DropdownEvent onValueChanged = new DropdownEvent();
		[SerializeField] int _value;

		/// <summary>Setting a new value raises onValueChanged.</summary>
		public int value
		{
			get { return _value; }
			set
			{
				if (_value == value)
					return;
				_value = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
