/*
 * Builds the stage's tile grid from the spawned background and answers tile lookups for the rest
 * of the stage. StartStage counts rows and columns from the background's "Line" objects into
 * DtBase.TileCountX and TileCountZ. It then places each DtTileMap child into a flat row-major
 * array, notes the start, end and castle tiles, lists background objects as actors, and spawns the
 * castle on its tile. Lookups work from tile coordinates, from world positions, or from screen
 * positions through a raycast. EndStage drops all tile references.
 */
using System.Linq;
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtStageGameMap : DtObject
    {
        protected DtTileMap[] _tileMaps;
        protected DtTileMap[] _startTiles;
        protected DtTileMap _endTile;
        protected DtTileMap _castleTile;

        public int GameTileCountX;
        public int GameTileCountY;

        public void StartStage(int stage, int level)
        {
            // 타일개수 셋팅
            initTileCount();

            // 타일맵 셋팅
            initTileMaps();

            // 배경오브젝트 셋팅
            initBgObjects();

            // A map without a castle tile gets no castle.
            if (null != _castleTile)
            {
                DtCastle castle = DtActorFactory.MakeCastle(stage, level, _castleTile.TileX, _castleTile.TileZ);
                DtObjectManager.Instance.AttachObject(DtObjectManager.eObjectType.Castle, castle.gameObject);
                DtLogger.Write_GameLogic($"캐슬 생성");
            }
        }

        public void EndStage()
        {
            _tileMaps = null;
            _startTiles = null;
            _endTile = null;
            _castleTile = null;

            DtLogger.Write_NOTICE($"스테이지 게임 맵 클리어");
        }

        protected void initTileMaps()
        {
            var maps = DtObjectManager.Instance.GetGroupObject(DtObjectManager.eObjectType.Background)
                .GetComponentsInChildren<DtTileMap>();

            // Each tile's slot is z * TileCountX + x; with 10 columns, the tile at x 3, z 2 lands
            // at index 23.
            _tileMaps = new DtTileMap[DtBase.TileCountX * DtBase.TileCountZ];
            for (int i = 0; i < maps.Length; i++)
            {
                var m = maps[i];
                int x = m.TileX;
                int z = m.TileZ;

                _tileMaps[(z * DtBase.TileCountX) + x] = m;
            }

            // Stops at the first empty slot and logs its x and z. The start, end and castle tiles
            // are then left as they were.
            for (int i = 0; i < _tileMaps.Length; i++)
            {
                if (null == _tileMaps[i])
                {
                    Debug.LogError($"비어 있는 타일이 있습니다. {i % DtBase.TileCountX}x{i / DtBase.TileCountX}");
                    return;
                }
            }

            _startTiles = _tileMaps.Where(t => t.TileType == eTileMapType.Start).ToArray();
            _endTile = _tileMaps.FirstOrDefault(t => t.TileType == eTileMapType.End);
            _castleTile = _tileMaps.FirstOrDefault(t => t.TileType == eTileMapType.Castle);

            if (_startTiles.IsNullOrEmpty())
            {
                Debug.LogError("시작 타일을 찾을 수 없습니다.");
            }
        }

        /// <summary>
        /// Rows are the transforms whose name contains "Line". The column count is the child count
        /// of the first such row, so every row is taken to be that wide: 8 rows of 12 children give
        /// 12 by 8. The counts are stored in static DtBase fields that every lookup here uses.
        /// </summary>
        protected void initTileCount()
        {
            int tileZCount = 0;
            int tileXCount = 0;

            bool setTileX = true;
            
            var lst = DtObjectManager.Instance.GetGroupObject(DtObjectManager.eObjectType.Background)
                .GetComponentsInChildren<Transform>();

            foreach (var item in lst)
            {
                if (item.name.Contains("Line"))
                {
                    tileZCount += 1;
                    if (setTileX)
                    {
                        setTileX = false;
                        tileXCount = item.childCount;
                    }
                }
            }

            DtBase.TileCountX = tileXCount;
            DtBase.TileCountZ = tileZCount;

            DtLogger.Write_GameLogic($"[ {DtBase.TileCountX} , {DtBase.TileCountZ} ] 타일 맵 셋팅 ");
        }

        public DtTileMap GetTileMap(Vector3 tilePos)
        {
            return GetTileMap((int)tilePos.x, (int)tilePos.z);
        }

        /// <summary>
        /// Coordinates outside the grid return null instead of indexing past the array.
        /// </summary>
        public DtTileMap GetTileMap(int tileX, int tileZ)
        {
            if (tileX < 0 || tileX >= DtBase.TileCountX || tileZ < 0 || tileZ >= DtBase.TileCountZ)
                return null;

            return _tileMaps[tileZ * DtBase.TileCountX + tileX];
        }
        
        public DtTileMap GetTileMapByWorldPosition(Vector3 worldPos)
        {
            // 3차원의 월드좌표를 2차원의 타일Z*tileCountX+타일X에 맞춰서 입력
            var tilePos = DtBase.WorldToTile(worldPos);
            // x is clamped into 0..TileCountX-1, so points beyond the side edges snap to the edge
            // column. z is only range-checked through the index, and both casts truncate toward
            // zero. With 10 columns, tile position (12.4, 0, 4.7) gives x 9, z 4 and index 49.
            var idx= (int)tilePos.z * DtBase.TileCountX + (int)Mathf.Clamp(tilePos.x, 0, DtBase.TileCountX-1);
            if (idx < 0 || idx >= _tileMaps.Length)
                return null;
            
            return _tileMaps[idx];
        }

        /// <summary>
        /// This and SetTileMap use the returned tile directly, so callers must pass coordinates
        /// inside the grid.
        /// </summary>
        public eTileState GetMapState(int tileX, int tileZ)
        {
            return GetTileMap(tileX, tileZ).State;
        }

        public void SetTileMap(int tileX, int tileZ, DtActor actor)
        {
            GetTileMap(tileX, tileZ).Actor = actor;
        }

        public Vector3 GetStartPosition(int idx)
        {
            return DtBase.TileToWorld(GetStartTilePosition(idx));
        }

        /// <summary>
        /// idx counts start tiles in tile-array order, which runs row by row from z 0 upward.
        /// </summary>
        public Vector3 GetStartTilePosition(int idx)
        {
            return new Vector3(_startTiles[idx].TileX, 0.0f, _startTiles[idx].TileZ);
        }

        /// <summary>
        /// Up and Down step along z, Left and Right along x. A neighbour off the grid gives null,
        /// and GetNeighborTileType turns that into None.
        /// </summary>
        public DtTileMap GetNeighborTile(Vector3 tilePosition, eTileMoveDirection moveDir)
        {
            DtTileMap resp = null;
            switch (moveDir)
            {
                case eTileMoveDirection.Left:
                    resp = GetTileMap((int)tilePosition.x - 1, (int)tilePosition.z);
                    break;
                case eTileMoveDirection.Up:
                    resp = GetTileMap((int)tilePosition.x, (int)tilePosition.z + 1);
                    break;
                case eTileMoveDirection.Down:
                    resp = GetTileMap((int)tilePosition.x, (int)tilePosition.z - 1);
                    break;
                case eTileMoveDirection.Right:
                    resp = GetTileMap((int)tilePosition.x + 1, (int)tilePosition.z);
                    break;
            }

            return resp;
        }

        public eTileMapType GetNeighborTileType(Vector3 tilePosition, eTileMoveDirection moveDir)
        {
            var resp = GetNeighborTile(tilePosition, moveDir);

            if (null == resp)
                return eTileMapType.None;

            return resp.TileType;
        }

        /// <summary>
        /// Every DtBgObject under the background is passed to StageActor.AddActor, which lists it
        /// and attaches it to the Background group.
        /// </summary>
        protected void initBgObjects()
        {
            DtObjectManager.Instance
                .GetGroupObject(DtObjectManager.eObjectType.Background)
                .GetComponentsInChildren<DtBgObject>().ForEach
                (o => { StageActor.AddActor(o); });
        }

        /// <summary>
        /// Only colliders on the DtTower layer are hit, and the actor is looked up on the hit
        /// object or its parents.
        /// </summary>
        public virtual DtActor PickActor(Vector3 scnPos)
        {
            if (JUtil.RaycastScreen(scnPos, out var hit, LayerMask.GetMask("DtTower")))
                return hit.transform.GetComponentInParent<DtActor>();

            return null;
        }

        /// <summary>
        /// Intersects the camera ray with the horizontal plane at height 0 and turns that point
        /// into a tile. A ray parallel to the plane or pointing away from it returns null.
        /// </summary>
        public virtual DtTileMap PickTileMap(Vector3 scnPos)
        {
            Plane p = new Plane(Vector3.up, 0f);
            Ray r = Camera.main.ScreenPointToRay(scnPos);
            if (p.Raycast(r, out float dist)) 
            {
                return GetTileMapByWorldPosition(r.GetPoint(dist));
            } 

            return null;
        }
    }
}
