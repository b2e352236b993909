/*
 * Fills the upgrade/sell popup for a selected defender and forwards menu clicks to the stage input
 * handler. InitButton looks up the defender's upgrade for the current stage and level. With no
 * upgrade, only the remove button and sell price show; otherwise the upgrade icon and cost are
 * filled as well.
 */
using UnityEngine;

namespace Zensator.DinoTower
{
	public class DtWindow_UpgradeMenu : JWindow_base
	{
		#region | Defender 업그레이드 아이콘 교체 |
		/// <summary>
		/// IconName and Icons are parallel arrays: the icon path at position i selects Icons[i].
		/// </summary>
		public string[] IconName = new string[6];
		#endregion

		#region | Defender 업그레이드 아이콘 : 업그레이드 전 <-> 업그레이드 후 |
		public Sprite[] Icons = new Sprite[6];
		#endregion

		#region | 메뉴 오픈 시 사용되는 버튼들 |
		public GameObject UpgradeButton;
		public GameObject RemoveButton;
		public UnityEngine.UI.Image UpgradeIcon;
		public UnityEngine.UI.Text Text_UpgradeCost;
		public UnityEngine.UI.Text Text_CellCost;
		#endregion

		public override void Awake()
		{
			base.Awake();
		}

		#region | Upgarade 메뉴 가격 및 이미지 설정 |
		/// <summary>
		/// 업그레이드 메뉴 버튼 초기화
		/// </summary>
		/// <param name="defender"></param>
		public void InitButton(DtDataInfo_Defender defender)
		{
			var stageKey = DtDataCenter.CurrentStage.StageIndex;
			var levelKey = DtDataCenter.CurrentStage.StageLevelIndex;

			// A null result means no upgrade exists for this stage and level, so the upgrade
			// button is hidden.
			DtDataInfo_StageDefender upgrade = DtDataInfoManager.FindStageDefender(defender.UpgradeGuid, stageKey, levelKey);
			if (upgrade == null)
			{
				UpgradeButton.SetActive(false);
				Text_CellCost.text = defender.CostSell.ToString();
			}
			else
			{
				UpgradeButton.SetActive(true);
				string iconName = upgrade.Defender.IconPath;
				// The upgrade's icon path must appear in IconName for this lookup to give a sprite
				// index.
				int iconIndex = System.Array.FindIndex(IconName, d => iconName == d);
				UpgradeIcon.sprite = Icons[iconIndex];
				Text_CellCost.text = defender.CostSell.ToString();
				Text_UpgradeCost.text = upgrade.Defender.CostBuy.ToString();
			}
			// The remove button is shown in both branches, and the sell price is set in both.
			RemoveButton.SetActive(true);
		}
		#endregion

		public void OnClick_Menu(int index)
		{
            UnityEngine.Debug.Log("[UpgradeMenu]" + index);
			// The index goes out unchanged; its meaning is defined by OnMenu_Upgrade.
			DtRoot.Instance.StageUserInput.OnMenu_Upgrade(index);
		}
	}
}
