/*
 * Builds the tower-construction menu from a button prefab, one button per construct entry of the
 * current stage input. It rebuilds on each enable and destroys its buttons on each disable, so its
 * contents reflect the stage data when it opens. Each button receives its slot index and a back
 * reference, and fills its own icon and cost in Start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zensator.DinoTower
{
	public class DtWindow_ConstructMenu : JWindow_base
	{
		public List<DtConstructButton> Buttons = new List<DtConstructButton>();
		public GameObject ButtonRoot;
		public GameObject ConstructButton;

		public override void Awake()
		{
			base.Awake();
		}

		public override void OnEnable()
		{
			base.OnEnable();

			initButton();
		}

		public override void OnDisable()
		{
			foreach (var item in Buttons)
			{
				// Destroy, since an immediate destroy is refused while the window is being
				// deactivated; the list is cleared so a re-enable builds new buttons only.
				Destroy(item.gameObject);
			}
			Buttons.Clear();
		}

		private void initButton()
		{
			// Guards against a list left null by serialization.
			if (Buttons == null)
				Buttons = new List<DtConstructButton>();

			// Clears leftovers so a repeated initButton without a disable does not duplicate
			// buttons. Destroy is deferred, but Clear drops the references at once.
			foreach (var item in Buttons)
			{
				Destroy(item.gameObject);
			}
			Buttons.Clear();

			int menuCount = DtRoot.Instance.StageUserInput.ConstructMenuCount;
			// Zero entries logs a notice and builds no buttons.
			if (menuCount == 0)
			{
				DtLogger.Write_NOTICE("스테이지 디펜더 데이터를 설정하지 않았습니다.");
			}

			for (int i = 0; i < menuCount; i++)
			{
				GameObject button = Instantiate(ConstructButton, ButtonRoot.transform);
				// Names include the slot, e.g. ConstructButton_2.
				button.name = "ConstructButton_" + i;
				DtConstructButton dt_button = button.GetComponent<DtConstructButton>();
				dt_button.MyWindow = this;
				// Set before the button's Start runs, which reads MyIndex to find its defender.
				dt_button.MyIndex = i;
				Buttons.Add(dt_button);
			}
		}
	}
}
