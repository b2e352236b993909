/*
 * Represents one tile of the stage grid. On Awake, it snaps itself to tile coordinates at a fixed
 * height of -0.5 and looks up its "ConstructEgg" child. Its State is derived from the tile type
 * and the actor that other code assigns.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Zensator;
using static Zensator.DinoTower.DtBase;

namespace Zensator.DinoTower
{
    public class DtTileMap : DtObject
    {
        // ----
        public eTileMapType TileType;
        public eTileMoveDirection MoveDirection;
        public GameObject _constructEgg;
        private bool _requestEgg;

        protected DtActor _actor;
        public DtActor Actor { get { return _actor; } set { _actor = value; } }

        /// <summary>
        /// Road is checked first, so a road tile reads as Path even if an actor is set on it.
        /// </summary>
        public eTileState State
        {
            get
            {
                // 길
                if (TileType == eTileMapType.Road) { return eTileState.Path; }
                // 방어이 있음
                if (Actor is DtDefender) { return eTileState.Defender; }
                // 아무것도 없음
                return eTileState.Empty;
            }
        }

        public int TileX => (int)WorldToTileX(this.Position.x);
        public int TileZ => (int)WorldToTileY(this.Position.z);
        public Vector3 TilePosition => WorldToTile(this.Position);
        public GameObject Egg => _constructEgg;

        // ----

        public override void Awake()
        {
            base.Awake();
            SnapTileMap();
            // Egg is null if there is no child named "ConstructEgg".
            _constructEgg = base.transform.Find("ConstructEgg")?.gameObject;
        }

        // ----

        public void SnapTileMap()
        {
            // The cast in TileX and TileZ truncates the coordinates before they are converted back
            // to world space.
            this.Position = new Vector3(TileToWorldX(TileX), -0.5f, TileToWorldZ(TileZ));
        }

        // ReSharper disable once InconsistentNaming
        private string _eggPath = @"Assets/Data/03. DinoTower/01. Common/Egg_Purple.prefab";
    }
}
