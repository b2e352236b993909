/*
 * Base for UI windows, covering opening, closing and toggling, temporary button locking, grouped
 * button enabling, focus notification on pointer down, and static helpers that fill a list
 * container with item prefabs. A button lock disables every active child button and starts a
 * coroutine that re-enables them after a timeout and runs an optional error callback. Each lock is
 * tracked by an id, so ButtonUnlock can end it early. Group locking treats buttons whose parents
 * share a name as one group and remembers only the last group disabled.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Zensator
{
	public class JWindow_base : JObject, IPointerDownHandler
	{
		protected RectTransform _rectTransform;
		Dictionary<long, Coroutine> _overlap_coroutine = new Dictionary<long, Coroutine>();
		Dictionary<string, List<Button>> _button_groups = new Dictionary<string, List<Button>>();
		string _disable_group_name;

		public static string GuiPath { get; set; }
		public static Action<JWindow_base> OnFocusWindow;

		/// <summary>
		/// Calls GetComponent on each read, whereas SetPosition uses the copy cached in Awake and
		/// so needs Awake to have run.
		/// </summary>
		public RectTransform RectTransform { get { return GetComponent<RectTransform>(); } }

		public bool BringToFront = true;
		public bool UsingFocusWindow = true;

		public virtual void Open()
		{
			gameObject.SetActive(true);
		}

		public virtual void Close()
		{
			// If no JWindowManager instance exists, the null-conditional call does nothing and the
			// window stays open.
			JSingleton<JWindowManager>.Instance?.CloseWindow(this, false);
		}

		public virtual bool ToggleOpenClose()
		{
			// Returns the new active state.
			bool value = gameObject.activeSelf;
			gameObject.SetActive(!value);
			return !value;
		}

		public virtual bool ToggleOpenClose(GameObject go)
		{
			bool value = go.activeSelf;
			go.SetActive(!value);
			return !value;
		}

		

		public override void Awake()
		{
			base.Awake();
			_rectTransform = GetComponent<RectTransform>();
		}

		public virtual void SetPosition(Vector3 pos)
		{
			_rectTransform.anchoredPosition = pos;
		}

		public virtual void RefreshData() { }
		public virtual void FadeEnd() { }

		public long ButtonLock(Action error_action = null)
		{
			// The default lock lasts ten seconds.
			return ButtonLock(10.0f, error_action);
		}

		public virtual long ButtonLock(float wait_time, Action error_action = null)
		{
			long uniqueId = JUtil.CreateUniqueId();
			var info = new OverlapInfo()
			{
				_wait_time = wait_time,
				_error_action = error_action,
				_coroutine_id = uniqueId
			};
			// StartCoroutine runs the coroutine up to its first yield at once, so the buttons are
			// already disabled when the id is returned.
			var coroutine = StartCoroutine(OverlapButtonCoroutine(info));
			_overlap_coroutine.Add(uniqueId, coroutine);

			return uniqueId;
		}

		public virtual bool ButtonUnlock(long coroutine_id, bool enable_button = true)
		{
			// Returns false when a pending lock was found and stopped, and true when the id is
			// unknown, for example because it already timed out.
			if (_overlap_coroutine.ContainsKey(coroutine_id) == true)
			{
				StopCoroutine(_overlap_coroutine[coroutine_id]);
				// EnableButton re-enables every active child button, including any still covered
				// by another pending lock.
				if (enable_button == true)
					EnableButton();
				_overlap_coroutine.Remove(coroutine_id);
				return false;
			}

			return true;
		}

		class OverlapInfo
		{
			public float _wait_time;
			public Action _error_action;
			public long _coroutine_id;
		}

		IEnumerator OverlapButtonCoroutine(OverlapInfo overlap_info)
		{
			DisableButton();

			yield return new WaitForSeconds(overlap_info._wait_time);

			EnableButton();

			if (overlap_info._error_action != null)
				overlap_info._error_action();

			// Removes its own entry after timing out, so a later ButtonUnlock with this id returns
			// true.
			_overlap_coroutine.Remove(overlap_info._coroutine_id);
		}

		public void DisableButton()
		{
			// Only active buttons are found, because GetComponentsInChildren skips inactive
			// objects by default.
			var buttons = gameObject.GetComponentsInChildren<Button>();
			foreach (var item in buttons)
			{
				item.interactable = false;
			}
		}

		public void EnableButton()
		{
			var buttons = gameObject.GetComponentsInChildren<Button>();
			foreach (var item in buttons)
			{
				item.interactable = true;
			}
		}

		public void DisableGroupButton()
		{
			if (null == EventSystem.current.currentSelectedGameObject)
				return;

			// The group is every button whose parent has the same name as the selected object's
			// parent.
			var parentTM = EventSystem.current.currentSelectedGameObject.transform.parent;
			// Groups are built lazily and rebuilt from scratch whenever the name is not yet known.
			if (_button_groups.ContainsKey(parentTM.name) == false)
				SetGroupButton();

			foreach (var item in _button_groups[parentTM.name])
			{
				item.interactable = false;
			}
			_disable_group_name = parentTM.name;
		}

		public void EnableGroupButton()
		{
			// Only the most recently disabled group is restored.
			if (null != _disable_group_name)
			{
				foreach (var item in _button_groups[_disable_group_name])
				{
					item.interactable = true;
				}
			}

			_disable_group_name = null;
		}

		public void SetGroupButton()
		{
			_button_groups.Clear();
			var buttons = gameObject.GetComponentsInChildren<Button>();
			foreach (var item in buttons)
			{
				if (null == item.transform.parent)
					continue;

				var parentTM = item.transform.parent.gameObject;
				if (_button_groups.ContainsKey(parentTM.name) == false)
				{
					_button_groups.Add(parentTM.name, new List<Button>());
				}

				_button_groups[parentTM.name].Add(item);
			}
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (UsingFocusWindow == true)
			{
				OnFocusWindow?.Invoke(this);
			}
		}


		#region ---------- Public Funcs for ListView ----------

		public static void ClearListItem(Transform parentTM)
		{
			JUtil.DestroyAllChildren(parentTM, false);
		}

		public static T AddListItem<T>(GameObject prefab, Transform parentTM, bool resetTM = true) where T : JListItem_base
		{
			// Instantiated unparented at the origin, then reparented with its world position kept,
			// hence the optional reset of local position and scale.
			var listItem = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity, null);

			var column = listItem.GetComponent<T>();
			listItem.transform.SetParent(parentTM);

			if (resetTM == true)
			{
				listItem.transform.localPosition = Vector3.zero;
				listItem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}

			return column;
		}

		public static IEnumerable<T> GetListItems<T>(Transform parentTM) where T : JListItem_base
		{
			for (int i = 0; i < parentTM.childCount; ++i)
			{
				// Children without a T component are skipped, and items are produced lazily as the
				// caller iterates.
				var item = parentTM.GetChild(i).GetComponent<T>();

				if (null != item)
					yield return item;
			}
		}

		public static void RemoveListItem<T>(Transform parentTM, Func<T, bool> pred) where T : JListItem_base
		{
			// Destroy is deferred to the end of the frame, and iterating backward keeps each index
			// valid either way.
			for (int i = parentTM.childCount - 1; i >= 0; --i)
			{
				var item = parentTM.GetChild(i).GetComponent<T>();

				if (null != item && true == pred(item))
					GameObject.Destroy(item.gameObject);
			}
		}

		#endregion
	}
}
