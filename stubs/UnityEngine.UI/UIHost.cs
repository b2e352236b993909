// Stand-in for Unity UI (UnityEngine.UI): the host's way in, doing what the pointer and keyboard would do to a control.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public static class UIHost
	{
		/// <summary>
		/// Clicks the Button or Toggle on go if it is active in the hierarchy and interactable: the object becomes the
		/// selected one under the pointer until the frame ends, then the button's onClick runs or the toggle flips.
		/// </summary>
		public static bool Click(GameObject go)
		{
			Button button = go.GetComponent<Button>();
			Toggle toggle = go.GetComponent<Toggle>();
			if (!Press(button != null ? button : toggle))
				return false;
			if (button != null)
				button.onClick.Invoke();
			else
				toggle.isOn = !toggle.isOn;
			return true;
		}

		public static bool Type(GameObject go, string text)
		{
			InputField field = go.GetComponent<InputField>();
			if (!Press(field))
				return false;
			field.text = text;
			return true;
		}

		public static bool Select(GameObject go, int index)
		{
			Dropdown dropdown = go.GetComponent<Dropdown>();
			if (!Press(dropdown))
				return false;
			dropdown.value = index;
			return true;
		}

		static bool Press(Selectable control)
		{
			if (control == null || !control.Clickable())
				return false;
			EventSystem.Press(control.gameObject);
			return true;
		}
	}
}
