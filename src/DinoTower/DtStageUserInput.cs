/*
 * Turns mouse clicks during a stage into tower building, upgrading and removal through a
 * three-state machine. In Normal, a click picks an actor or, failing that, a tile. A defender, or
 * a build tile that already holds one, opens the upgrade menu, while an empty build tile opens the
 * construct menu. In Construct or Upgrade, any click outside the UI returns to Normal. The menu
 * callbacks check and adjust the stage gold, then create, replace or kill defenders. StartStage
 * must run first, because it loads the defender list that the construct menu indexes into.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ICSharpCode.SharpZipLib.Zip;
using Zensator;

namespace Zensator.DinoTower
{
    public class DtStageUserInput : DtObject
    {
        public enum eState
        {
            Normal,
            Construct,
            Upgrade,
        }

        /// <summary>
        /// This count is only valid after StartStage has filled the list.
        /// </summary>
        public int ConstructMenuCount => _stageDefenders.Count;

        private eState _state;
        private DtTileMap _selectedTile;
        private DtActor _selectedActor;
        private DtDefender _selected_defender;
        private List<DtDataInfo_StageDefender> _stageDefenders;
        public void StartStage(int stage, int level)
        {
            // Only level-1 defenders are offered for building; higher levels are reached through
            // UpgradeGuid in OnMenu_Upgrade.
            _stageDefenders = DtDataInfoManager.CollectStageDefender(stage, level).Where(d => d.Defender.Level == 1).ToList();
            _selectedTile = null;
            _selectedActor = null;
            _selected_defender = null;
            _state = eState.Normal;
        }
        public void EndStage()
        {
            _stageDefenders.Clear();
            _selectedTile = null;
            _selectedActor = null;
            _selected_defender = null;
            _state = eState.Normal;
            DtLogger.Write_NOTICE("스테이지 인풋 클리어");
        }
        public virtual void Update()
        {
            switch (_state)
            {
                default: break;
                case eState.Normal: updateState_Normal(); break;
                case eState.Construct: updateState_Construct(); break;
                case eState.Upgrade: updateState_Upgrade(); break;
            }
        }
        /// <summary>
        /// Construct reads _selectedTile, and Upgrade reads _selectedActor and _selected_defender,
        /// so these must be set before the call. Each menu is placed at its target's world position
        /// converted to canvas space.
        /// </summary>
        public void ChangeState(eState s)
        {
            _state = s;
            Debug.Log("[유저입력] 상태 변경: " + s.ToString());
            var construct = JSingleton<DtWindowManager>.Instance.ConstructMenu;
            var upgrade = JSingleton<DtWindowManager>.Instance.UpgradeMenu;
            var canvas = JSingleton<DtWindowManager>.Instance.MainCanvas;
            var camera = DtRoot.Instance.Setting.MainCamera;

            switch (_state)
            {
                default: break;
                // Returning to Normal hides the tower pointer and range UI and closes both menus.
                case eState.Normal:
                    DtScene_InGame.Instance.TowerPoint.gameObject.SetActive(false);
                    construct.Close();
                    upgrade.Close();
                    DtScene_InGame.Instance.RangeUI.gameObject.SetActive(false);
                    break;
                case eState.Construct:
                    JUtil.WorldToCanvasPosition(canvas, _selectedTile.Position, out var cVector, camera);
                    construct.RectTransform.localPosition = cVector;
                    construct.Open();
                    break;
                case eState.Upgrade:
                    JUtil.WorldToCanvasPosition(canvas, _selectedActor.Position, out var uVector, camera);
                    upgrade.RectTransform.localPosition = uVector;
                    upgrade.Open();
                    upgrade.InitButton(_selected_defender.DataInfo.Defender);

                    DtTowerPoint tpoint = DtScene_InGame.Instance.TowerPoint;
                    tpoint.gameObject.SetActive(true);
                    tpoint.Init(_selected_defender.gameObject);
                    break;
            }
        }
        /// <summary>
        /// Actor picking takes precedence over tile picking. A picked actor that is not a defender
        /// leaves the state at Normal. Only Construct tiles respond: an empty one opens the
        /// construct menu, and one whose MyTile matches an existing defender opens that defender's
        /// upgrade menu.
        /// </summary>
        private void updateState_Normal()
        {
            if (!GetTouchDown()) { return; }

            var touchPosition = GetTouchPosition();
            _selectedActor = StageGameMap.PickActor(touchPosition);
            if (_selectedActor != null)
            {
                if (_selectedActor.ActorType == eActorType.Defender)
                {
                    DtLogger.Write_NOTICE("타워선택 -> 업그레이드");
                    _selected_defender = _selectedActor as DtDefender;
                    _selectedTile = StageGameMap.PickTileMap(touchPosition);
                    DtScene_InGame.Instance.RangeUI.Init(_selected_defender);

                    ChangeState(eState.Upgrade);
                }
            }
            else
            {
                // 타일 검사
                _selectedTile = StageGameMap.PickTileMap(touchPosition);
                if (_selectedTile != null)
                {
                    if (_selectedTile.TileType == eTileMapType.Construct)
                    {
                        var defender = StageActor.Defenders.Where(d => d.MyTile == _selectedTile).FirstOrDefault();
                        if (defender == null) // 다른 타워가 건설되지 않은 타일
                        {
                            DtLogger.Write_NOTICE("타일선택 -> 디펜더 생성");
                            ChangeState(eState.Construct);
                        }
                        else
                        {
                            DtLogger.Write_NOTICE("타워선택 -> 업그레이드");
                            _selectedActor = defender;
                            _selected_defender = defender;
                            _selectedTile = defender.MyTile;
                            DtScene_InGame.Instance.RangeUI.Init(_selected_defender);
                            ChangeState(eState.Upgrade);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// GetTouchDown ignores clicks over UI, so pressing a menu button does not close the menu
        /// here.
        /// </summary>
        private void updateState_Construct()
        {
            if (GetTouchDown())
            {
                ChangeState(eState.Normal);
            }
        }
        private void updateState_Upgrade()
        {
            if (GetTouchDown())
            {
                ChangeState(eState.Normal);
            }
        }

        /// <summary>
        /// menuIdx must be below ConstructMenuCount, since FindConstructDefenderInfo returns null
        /// past the end. Gold is spent only if it covers the cost: with 100 gold and a cost of 80,
        /// the defender is built and 20 remains; with a cost of 120, nothing is built. Either way
        /// the state returns to Normal.
        /// </summary>
        public void OnMenu_Construct(int menuIdx)
        {
            if (menuIdx < 0) { return; }

            var stageDefender = FindConstructDefenderInfo(menuIdx);
            var money = stageDefender.Defender.CostBuy;
            DtLogger.Write_NOTICE($"디펜더 설치:{stageDefender.Defender.Name} 비용:{money}");

            if (DtDataCenter.CurrentStage.Gold >= money)
            {
                DtActorFactory.MakeDefender(stageDefender.DefenderKey, _selectedTile).WrapErrors();
                DtDataCenter.CurrentStage.Gold -= money;
            }

            ChangeState(eState.Normal);
        }
        /// <summary>
        /// Index 0 upgrades and index 1 removes. An upgrade with no next-level entry for this stage
        /// returns without leaving the Upgrade state.
        /// </summary>
        public void OnMenu_Upgrade(int menuIdx)
        {
            if (menuIdx < 0) { return; }

            int sIdx = DtDataCenter.CurrentStage.StageIndex;
            int sLevel = DtDataCenter.CurrentStage.StageLevelIndex;

            var curDefender = _selected_defender.DataInfo.Defender;
            if (menuIdx == 0) // 업그레이드
            {
                var stageDefender = DtDataInfoManager.FindStageDefender(curDefender.UpgradeGuid, sIdx, sLevel);
                if (stageDefender == null) { return; }

                var money = stageDefender.Defender.CostBuy;
                DtLogger.Write_NOTICE($"디펜더 업그레이드:{stageDefender.Defender.Name} 비용:{money}");

                // 사운드
                JSoundManager.Instance.PlayEffectSync("Button_TowerUpgrade");

                if (DtDataCenter.CurrentStage.Gold >= money)
                {
                    if (_selectedTile != null)
                    {
                        DtDataCenter.CurrentStage.Gold -= money;
                        UpgradeDefender(_selected_defender);
                    }
                }

                ChangeState(eState.Normal);
            }
            else if (menuIdx == 1) // 디펜더 제거
            {
                DtLogger.Write_NOTICE("디펜더 제거 - " + curDefender.Name);
                JSoundManager.Instance.PlayEffectSync("Button_TowerRemove");
                // Removal shows the tile's egg, sets the defender to Die and refunds CostSell
                // instead of destroying anything here.
                _selected_defender.MyTile.Egg.SetActive(true);
                _selected_defender.DefenderActionState = eDefenderState.Die;

                DtDataCenter.CurrentStage.Gold += curDefender.CostSell;
                ChangeState(eState.Normal);
            }
        }

        /// <summary>
        /// Counts index down while walking the list, so index 2 returns the third entry. An index
        /// at or past the end returns null.
        /// </summary>
        public DtDataInfo_StageDefender FindConstructDefenderInfo(int index)
        {
            foreach (var d in _stageDefenders)
            {
                if (index == 0) { return d; }
                index--;
            }

            return null;
        }
        /// <summary>
        /// This spends no gold and does not check the lookup for null, so callers must confirm an
        /// upgrade exists. The new defender takes the old one's tile, rotation and grade plus one,
        /// and the old one is removed afterwards.
        /// </summary>
        public void UpgradeDefender(DtDefender defender)
        {
            int sIdx = DtDataCenter.CurrentStage.StageIndex;
            int sLevel = DtDataCenter.CurrentStage.StageLevelIndex;
            _selected_defender = defender; // 다음 루틴을 위한 지정

            var stageDefender = DtDataInfoManager.FindStageDefender(defender.DataInfo.Defender.UpgradeGuid, sIdx, sLevel);
            var grade = _selected_defender.UpgradeGrade + 1;
            DtActorFactory.MakeDefender(stageDefender.Defender, defender.MyTile, grade, defender.transform.rotation).WrapErrors();
            StageActor.RemoveActor(defender, true); // 제거
        }

        // ------------------------
        // 터치 입력 (마우스)
        public bool GetTouchDown()
        {
            // This is true only on the frame the left button goes down, while input is allowed and
            // the pointer is not over UI.
            return Input.GetMouseButtonDown(0)
                && DtDataCenter.UserInputAllowed
                && !JUtil.IsPointerOverUI();
        }
        public Vector3 GetTouchPosition()
        {
            return Input.mousePosition;
        }
    }
}
