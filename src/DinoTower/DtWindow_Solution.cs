/*
 * Holds the solution and answer texts. Its enable and close hooks add nothing beyond the base
 * window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
	public class DtWindow_Solution : JWindow_base
	{
		public Text Text_Solution;
		public Text Text_Answer;

		protected float LifeTime;
		protected float CurrentTime;

		public override void OnEnable ()
		{
			base.OnEnable();
		}

		public void OnClick_CloseSolution()
		{
		}
	}
}
