/*
 * Creates and initializes game actors from data: defenders on a tile, attackers at a stage start
 * tile and the castle for a stage, plus the health display widget. Each maker gets an instance
 * from DtPrefabManager and calls Initialize with the actor type, the data and a world position
 * whose y is 0.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtActorFactory
    {
        /// <summary>
        /// The method contains no await, so it runs synchronously and returns an already completed
        /// task. The defender spawns at the origin, gets MyTile before Initialize and is placed at
        /// the tile's TileX and TileZ.
        /// </summary>
        public static async Task<DtDefender> MakeDefender(DtDataInfo_Defender di_defender, DtTileMap tile, int grade, Quaternion rotate)
        {
            DtDefender defender = DtPrefabManager.Instance.NewDefender(di_defender.ResourceName, Vector3.zero, rotate);
            defender.MyTile = tile;
            defender.Initialize(eActorType.Defender, di_defender, new Vector3(tile.TileX, 0, tile.TileZ));            
            return defender;
        }
        public static async Task<DtDefender> MakeDefender(DtDataInfo_Defender di_defender, DtTileMap tile, int grade)
        {
            return await MakeDefender(di_defender, tile, grade, Quaternion.identity);
        }
        /// <summary>
        /// Returns null when no defender data exists for defenderType; otherwise the data's own
        /// Level is passed as the grade.
        /// </summary>
        public static async Task<DtDefender> MakeDefender(int defenderType, DtTileMap tile)
        {
            DtDataInfo_Defender di_defender = DtDataInfoManager.FindDefender(defenderType);
            if (null == di_defender)
            {
                return null;
            }

            return await MakeDefender(di_defender, tile, di_defender.Level, Quaternion.identity);
        }

        public static DtAttacker MakeAttacker(DtDataInfo_StageAttacker di_attacker )
        {
            DtAttacker attacker = DtPrefabManager.Instance.NewAttaker(di_attacker.DataInfo_Attacker.ResourceName);
            // StartPosition picks the spawn tile through the game map of the current in-game
            // scene.
            attacker.Initialize(eActorType.Attacker, di_attacker, DtScene_InGame.Instance.StageManagers.GameMap.GetStartTilePosition(di_attacker.StartPosition));            
            return attacker;
        }

        public static DtCastle MakeCastle(int stageIdx, int levelIdx, int tileX, int tileZ)
        {
            DtDataInfo_Stage di_stage = DtDataInfoManager.FindStageInfo(stageIdx, levelIdx);

            DtCastle castle = DtPrefabManager.Instance.NewCastle(di_stage.CastleResourceName);
            // The castle is initialized with no data object; only its resource name comes from the
            // stage data.
            castle.Initialize(eActorType.Castle, null, new Vector3(tileX, 0, tileZ));
            return castle;
        }

        public static GameObject MakeHealthDisplay(Transform parent)
        {
            return JUtil.CreateGameObject("UI/Prefabs/CfUiWidget_healthDisplay", parent);
        }
    }    
}
