/*
 * Keeps spawned scene objects sorted by category. Each eObjectType gets an empty group GameObject
 * under ObjectRoot, and attached objects are both recorded in a per-type list and reparented under
 * their group. Awake publishes the instance and builds the empty lists, then calls ClearAllObject,
 * which is what first creates the groups. Later calls to ClearAllObject tear everything down by
 * destroying the group objects, and can rebuild fresh groups.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtObjectManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so it refers to the most recently awakened manager.
        /// </summary>
        public static DtObjectManager Instance;
        public GameObject ObjectRoot;

        // 그룹화된 오브젝트
        protected Dictionary<eObjectType, Transform> _objectGroups = new Dictionary<eObjectType, Transform>();

        // 모든 오브젝트 그룹
        protected Dictionary<eObjectType, List<GameObject>> _allObjects = new Dictionary<eObjectType, List<GameObject>>();

        public void Awake()
        {
            Instance = this;

            if (null == ObjectRoot)
            {
                DtLogger.Write_ERROR("오브젝트 루트를 설정하지 않았습니다.");
            }

            initialize();

            ClearAllObject();
        }

        private void initialize()
        {
            // 오브젝트 그룹 초기화
            _objectGroups.Clear();

            _allObjects.Clear();
            for (int i = 0; i < (int)eObjectType.Max; i++)
            {
                // One list per type, from 0 up to but not including Max, so _allObjects[type] has
                // a key for every real type and later clears keep those keys.
                _allObjects.Add((eObjectType)i, new List<GameObject>());
            }
        }

        /// <summary>
        /// Does nothing if the type already has a group. An empty or null name falls back to the
        /// enum name, so Defender gets a group called "1. Defender". ObjectRoot must be set,
        /// because the group is parented to it.
        /// </summary>
        public void AddObjectGroup(eObjectType type, string name = "")
        {
            if (true == _objectGroups.ContainsKey(type))
            {
                // 이미 있으면 리턴
                return;
            }

            if (true == string.IsNullOrEmpty(name))
            {
                name = type.ToString();
            }

            GameObject go = new GameObject();
            go.SetActive(true);
            go.name = string.Format("{0}. {1}", (int)type, name);
            go.transform.parent = ObjectRoot.transform;

            // 오브젝트 그룹에 기록 해 둔다.
            _objectGroups.Add(type, go.transform);
        }

        // 오브젝트 그룹
        public Transform GetGroupObject(eObjectType type)
        {
            if (false == _objectGroups.ContainsKey(type) || null == _objectGroups[type])
            {
                return null;
            }

            return _objectGroups[type];
        }

        /// <summary>
        /// Precondition: a group must exist for type. That holds after Awake or
        /// ClearAllObject(true), but not after ClearAllObject(false). A duplicate attach is ignored
        /// by the list but still reparents the object.
        /// </summary>
        public GameObject AttachObject(eObjectType type, GameObject go)
        {
            // 리스트에 등록
            if (false == _allObjects[type].Contains(go))
            {
                _allObjects[type].Add(go);
            }

            go.transform.parent = _objectGroups[type];

            return go;
        }

        // 입력된 형식에 따른 모든 객체 삭제
        public void ClearAllObject(bool addobjectGroup = true)
        {
            // Background 오브젝트가 Destroy 될 때, leak 없이 확실하게 TileMap 리소스와 연결을 끊어준다.
            foreach (GameObject background in _allObjects[eObjectType.Background])
            {
                foreach (DtTileMap tileMap in background.GetComponentsInChildren<DtTileMap>())
                {
                    if (tileMap.TileType == eTileMapType.Construct)
                    {
                        tileMap._constructEgg.gameObject.SetActive(true);   // 타일에서 먼저 인스턴싱 해야 TileData.object가 null 처리가 됨.
                    }
                }

                // Backgrounds are deactivated here rather than destroyed.
                background.SetActive(false);
            }
            _allObjects[eObjectType.Background].Clear();

            // 그룹 객체들 클리어
            foreach (var objs in _allObjects.Values)
            {
                // Clearing only drops the references and destroys nothing.
                objs.Clear();
                objs.TrimExcess();
            }

            // 오브젝트 그룹 삭제
            foreach (var parents in _objectGroups.Values)
            {
                if (null != parents && null != parents.gameObject)
                {
                    // Unity destroys the children together with the parent, at the end of the
                    // frame.
                    Destroy(parents.gameObject);
                }
            }
            _objectGroups.Clear();

            // Passing false leaves no groups, so AttachObject's group lookup throws until groups
            // are added again.
            if (true == addobjectGroup)
            {
                // 그룹 다시 만들기
                for (int i = 0; i < (int)eObjectType.Max; i++)
                {
                    AddObjectGroup((eObjectType)i, "");
                }
            }

            DtLogger.Write_NOTICE("오브젝트 매니저 클리어");
        }

        public enum eObjectType
        {
            Background,
            Defender,
            Attacker,
            Effect,
            Castle,
            Max
        }
    }
}
