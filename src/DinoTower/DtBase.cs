/*
 * Holds the tower game's shared globals and helpers: tile grid settings with world/tile coordinate
 * conversion, resource folder and sound names, and per-stage runtime state in static fields. It
 * also has a base component with shortcuts to the root and in-game managers, a prefab spawner that
 * loads from Resources, and the spreadsheet-row data classes. DtPrefabManager builds asset paths
 * by joining a DtConstValue folder with a resource name. The stage and actor data rows resolve
 * their linked attacker, defender and combat rows through DtDataInfoManager lookups. Initialize
 * creates DtDataCenter.NetUser only when the virtual server setting is on; otherwise it leaves it
 * untouched.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using FlexFramework.Excel;
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtBase
    {
        //! 전체 출시 버전이면 true, 테스트 버전이면 false 이다.
        public static bool ReleaseVersion = false;

        public static int TileCountX = 1;
        public static int TileCountZ = 1;

        /// <summary>
        /// Cell size along X and Z. WorldToTileX and WorldToTileY divide by these, so they must be
        /// nonzero, and any change shifts every later conversion.
        /// </summary>
        public static float TileWidth = 1;
        public static float TileHeight = 1;

        /// <summary>
        /// World position of tile 0 on each axis; TileToWorldX and TileToWorldZ return exactly this
        /// value for tile 0.
        /// </summary>
        public static float TileStartX = 0;
        public static float TileStartZ = 0;

        //! Dino Tower를 클라이언트단에서 단독으로 돌리기 위한 코드들을 위한 초기화
        public static void Initialize()
        {
            // With the setting off nothing is created here, and DtDataCenter.NetUser keeps
            // whatever value it already had.
            if (DtRoot.Instance.Setting.VirtualServer)
            {
                InitVirtualServer();
            }
        }

        static void InitVirtualServer()
        {
            var setting = DtRoot.Instance.Setting;
            
            // The user is published through DtDataCenter.NetUser before seeding, so
            // DtDataCenter.NetInventory resolves to this same user's inventory.
            var user = new DtNetData_User();
            DtDataCenter.NetUser = user;

            var inventory = user.Inventory;

            // Fixed starting values for the local user: stage 100 counts as cleared, and the
            // inventory is seeded with crystals, lightning and roulette count.
            user.LastStageClear = 100;
            inventory.Crystal = 55;
            inventory.Lightning = 5;
            inventory.RouletteCount = 3;
        }

        //! 월드 좌표를 타일 좌표로 변환한다.
        public static Vector3 WorldToTile(Vector3 worldPos)
        {
            // Tiles live in the X/Z plane: the result's Y is always 0, and world Z is converted
            // through WorldToTileY.
            return new Vector3(WorldToTileX(worldPos.x), 0, WorldToTileY(worldPos.z));
        }

        //! 타일 좌표를 월드 좌표로 변환한다.
        public static Vector3 TileToWorld(Vector3 tilePos)
        {
            // Whatever tilePos.y holds, the result's Y is 0. With start 0 and size 1, tile (3,0,2)
            // gives world (3,0,2), and WorldToTile maps that back to (3,0,2).
            return new Vector3(TileToWorldX(tilePos.x), 0, TileToWorldZ(tilePos.z));
        }

        //! 타일 좌표를 월드 좌표로 변환한다.
        public static Vector3 TileToWorld(int tileX, int tileZ)
        {
            return new Vector3(TileToWorldX(tileX), 0, TileToWorldZ( tileZ));
        }

        public static float WorldToTileX(float worldPosX)
        {
            // Adds a fixed half unit, shifts by the grid start, divides by the cell width, then
            // truncates toward zero through the int cast. With TileStartX 0 and TileWidth 1, x 2.6
            // gives 3.1, which becomes tile 3, and every x from 2.5 up to just below 3.5 lands on
            // tile 3. The 0.5 is not scaled by TileWidth, so with a width of 2, tile 0 reaches up
            // to just below x 1.5. The value is returned as a float holding a whole number.
            return (int)(((worldPosX + 0.5f) - TileStartX) / TileWidth);
        }

        public static float WorldToTileY(float worldPosZ)
        {
            // Same rule as WorldToTileX, applied to world Z with TileStartZ and TileHeight.
            return (int)(((worldPosZ + 0.5f) - TileStartZ) / TileHeight);
        }

        public static float TileToWorldX(float tileX)
        {
            // Inverse of WorldToTileX without the half-unit offset: with start 0 and width 1, tile
            // 3 gives x 3, and WorldToTileX maps 3 back to tile 3.
            return TileStartX + tileX * TileWidth;
        }

        public static float TileToWorldZ(float tileZ)
        {
            return TileStartZ + tileZ * TileHeight;
        }
    }

    /// <summary>
    /// Paths are relative to a Resources folder and end in a slash, so DtPrefabManager appends an
    /// asset name directly, as in DefaultPath_Defender plus the defender name.
    /// </summary>
    public static class DtConstValue
    {
        public static string DefaultPath_Background { get { return "01. Background/"; } }
        public static string DefaultPath_Castle { get { return "02. Actor/01. Castle/"; } }
        public static string DefaultPath_Defender { get { return "02. Actor/02. Defender/"; } }
        public static string DefaultPath_Attacker { get { return "02. Actor/03. Attacker/"; } }
        public static string DefaultPath_Effect { get { return "03. Effect/"; } }
        public static string DefaultPath_Sprite_Icon { get { return "04. Sprite/Icons/"; } }
        public static string DefaultPath_Sound { get { return "05. Sound/"; } }

        /// <summary>
        /// Clip names for the logo, lobby and six stage background tracks.
        /// </summary>
        public static string Sound_BGM_Logo { get { return "BGM_Logo"; } }
        public static string Sound_BGM_Lobby { get { return "BGM_Lobby"; } }
        public static string Sound_BGM_Stage1 { get { return "BGM_Stage1"; } }
        public static string Sound_BGM_Stage2 { get { return "BGM_Stage2"; } }
        public static string Sound_BGM_Stage3 { get { return "BGM_Stage3"; } }
        public static string Sound_BGM_Stage4 { get { return "BGM_Stage4"; } }
        public static string Sound_BGM_Stage5 { get { return "BGM_Stage5"; } }
        public static string Sound_BGM_Stage6 { get { return "BGM_Stage6"; } }
    }

    public static class DtDataCenter
    {
        //! 인게임 동안 유지되는 데이터를 저장한다.
        [Serializable]
        public class NCurrentStageData
        {
            public int StageIndex;
            public int StageLevelIndex;

            public int Score;
            public int Gold;
            public int MaxCombo;
            public int Combo;
            public int QuestSolvedNumber;
            public int QuestCollectCount;
            public int QuestInCollectCount;

            /// <summary>
            /// Monster counters for the current wave. Reset does not touch these two, so they keep
            /// their values across a Reset.
            /// </summary>
            public int CurrentDeathMonster;
            public int CurrentWaveMonster;

            /// <summary>
            /// Zeroes the stage and level indices and the score, gold, combo and quest counters.
            /// </summary>
            public void Reset()
            {
                StageIndex = 0;
                StageLevelIndex = 0;
                Score = 0;
                Gold = 0;
                MaxCombo = 0;
                Combo = 0;
                QuestSolvedNumber = 0;
                QuestCollectCount = 0;
                QuestInCollectCount = 0;
            }
        }

        /// <summary>
        /// Run-wide flags and timers kept as statics. StartStage sets Pause, UserInputAllowed,
        /// StageTime, TimeAttack and GameMode together.
        /// </summary>
        public static bool Pause = false;
        public static eGameMode GameMode;

        public static float StageTime = 0.0f;
        public static float StageDeltaTime = 0.0f;
        public static float TimeAttack = 0.0f;

        public static bool UserInputAllowed;
        public static float SkillIceTime = 0.0f;

        /// <summary>
        /// One shared instance; StartStage writes into it rather than replacing it, so held
        /// references to CurrentStage stay valid from stage to stage.
        /// </summary>
        public static NCurrentStageData CurrentStage = new NCurrentStageData();
        public static DtNetData_User NetUser;
        /// <summary>
        /// Dereferences NetUser on every read, so it throws NullReferenceException while NetUser is
        /// unassigned.
        /// </summary>
        public static JNetData_Inventory NetInventory { get { return NetUser.Inventory; } }
        /// <summary>
        /// Ranking lists grouped under an int key; the dictionary starts empty.
        /// </summary>
        public static Dictionary<int, List<JNetData_Ranking>> NetRankings = new Dictionary<int, List<JNetData_Ranking>>();

        /// <summary>
        /// Begins a stage from its data row: unpauses, enables input, restarts the stage clock, and
        /// copies the starting money, time-attack value and game mode. Only Gold inside
        /// CurrentStage is written. Score, combo and quest counters are not cleared here;
        /// NCurrentStageData.Reset is what clears them.
        /// </summary>
        public static void StartStage(DtDataInfo_Stage dataInfo)
        {
            Pause = false;
            UserInputAllowed = true;
            StageTime = 0;
            CurrentStage.Gold = dataInfo.StartMoney;
            TimeAttack = dataInfo.TimeAttack;
            GameMode = dataInfo.GameMode;
        }

        public static void EndStage()
        {
        }

        public static void Update()
        {

        }
    }

    /// <summary>
    /// Every property re-reads a singleton on each access. The four stage-manager properties go
    /// through DtScene_InGame.Instance.StageManagers, so they throw NullReferenceException while
    /// the in-game scene instance is unset.
    /// </summary>
    public class DtObject : JObject
    {
        public DtRoot Root { get { return DtRoot.Instance; } }
        public DtRoot.NSetting Setting { get { return Root.Setting; } }
        public DtScene_InGame MainGame { get { return DtScene_InGame.Instance;} }
        public DtScene_Lobby Lobby { get { return DtScene_Lobby.Instance; } }

        public DtStageGameMap StageGameMap { get { return MainGame.StageManagers.GameMap; } }
        public DtStageWave StageWave { get { return MainGame.StageManagers.Wave;} }
        public DtStageActor StageActor { get { return MainGame.StageManagers.Actor; } }
        public DtStageUserInput UserInput { get { return MainGame.StageManagers.UserInput;} }
    }

    public class DtPrefabManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake; if several managers wake, the last one wins.
        /// </summary>
        public static DtPrefabManager Instance;

        public void Awake()
        {
            Instance = this;
        }

        public DtDefender NewDefender(string defenderName, Vector3 position, Quaternion rotate)
        {
            // Loads the prefab by folder plus name and clones it at a world position with no
            // parent. A missing asset makes Resources.Load return null, and Instantiate then
            // throws.
            var obj = GameObject.Instantiate(Resources.Load<GameObject>(DtConstValue.DefaultPath_Defender + defenderName), position, rotate, null);
            // Activates the clone even if the prefab was stored inactive. GetComponent returns
            // null when the prefab has no DtDefender.
            obj.gameObject.SetActive(true);

            return obj.GetComponent<DtDefender>();
        }

        public DtAttacker NewAttaker(string attackerName)
        {
            // Clones at the prefab's own position and rotation, with no parent.
            var obj = GameObject.Instantiate(Resources.Load<GameObject>(DtConstValue.DefaultPath_Attacker + attackerName));
            obj.gameObject.SetActive(true);

            return obj.GetComponent<DtAttacker>();
        }

        public DtCastle NewCastle(string castleName)
        {
            var obj = GameObject.Instantiate(Resources.Load<GameObject>(DtConstValue.DefaultPath_Castle + castleName));
            obj.gameObject.SetActive(true);

            return obj.GetComponent<DtCastle>();
        }

        public GameObject NewBackground(string backgroundName, Vector3 position, Quaternion rotate, Transform parent)
        {
            // Unlike the parented NewEffect overload, position and rotate are applied after
            // parenting as local values, so they are relative to parent.
            var obj = GameObject.Instantiate(Resources.Load<GameObject>(DtConstValue.DefaultPath_Background + backgroundName));
            obj.SetActive(true);

            obj.transform.parent = parent;
            obj.transform.localPosition = position;
            obj.transform.localRotation = rotate;

            return obj;
        }

        /// <summary>
        /// 이펙트 게임 오브젝트를 생성한다.
        /// </summary>
        /// <param name="effectName">이펙트 리소스 이름</param>
        /// <returns 이펙트 게임 오브젝트></returns>
        public GameObject NewEffect(string effectName)
        {
            var obj = GameObject.Instantiate(Resources.Load<GameObject>(DtConstValue.DefaultPath_Effect + effectName));
            obj.gameObject.SetActive(true);

            return obj;
        }

        /// <summary>
        /// 이펙트 게임 오브젝트를 생성한다.
        /// </summary>
        /// <param name="effectName">이펙트 리소스 이름</param>
        /// <param name="position">위치</param>
        /// <param name="rotate">회전값</param>
        /// <param name="parent">부모(위치값은 부모의 월드 기준이 된다)</param>
        /// <returns 이펙트 게임 오브젝트></returns>
        public GameObject NewEffect(string effectName, Vector3 position, Quaternion rotate, Transform parent)
        {
            var obj = GameObject.Instantiate(Resources.Load<GameObject>(DtConstValue.DefaultPath_Effect + effectName), position, rotate, parent);
            obj.gameObject.SetActive(true);

            return obj;
        }

        /// <summary>
        /// 총알 게임 오브젝트를 생성한다.
        /// </summary>
        /// <param name="bulletName">총알 게임 오브젝트 리소스 이름</param>
        /// <returns 총알 게임 오브젝트></returns>
        public DtBullet NewBullet(string bulletName)
        {
            // Bullets are loaded from the effect folder.
            var go = GameObject.Instantiate(Resources.Load<GameObject>(DtConstValue.DefaultPath_Effect + bulletName));
            go.gameObject.SetActive(true);

            return go.GetComponent<DtBullet>();
        }


        /// <summary>
        /// 총알 게임 오브젝트를 생성한다.
        /// </summary>
        /// <param name="bulletName">총알 게임 오브젝트 리소스 이름</param>
        /// <param name="position">위치</param>
        /// <param name="rotate">회전값</param>
        /// <param name="parent">부모(위치값은 부모의 월드 기준이 된다)</param>
        /// <returns 총알 게임 오브젝트></returns>
        public GameObject NewBullet(string bulletName, Vector3 position, Quaternion rotate, Transform parent)
        {
            // Same load path as NewBullet(string), but returns the GameObject rather than its
            // DtBullet component.
            var go = GameObject.Instantiate(Resources.Load<GameObject>(DtConstValue.DefaultPath_Effect + bulletName), position, rotate, parent);
            go.gameObject.SetActive(true);

            return go.gameObject;
        }

        /// <summary>
        /// 아이콘 이미지 리소스를 Load한다.
        /// </summary>
        /// <param name="spriteName">아이템 이름</param>
        /// <returns 아이콘 이미지 리소스></returns>
        public Sprite NewSpriteIcon(string spriteName)
        {
            // Returns the sprite asset itself without instantiating it, or null if no sprite
            // exists at that path.
            return Resources.Load<Sprite>(DtConstValue.DefaultPath_Sprite_Icon + spriteName);
        }
    }

    //! 모든 InfoData의 Base Data
    [Serializable]
    [Table(0)]
    public abstract class DtDataInfo : JDataInfo
    {
        /// <summary>
        /// Each concrete row type overrides this with its own table kind; the base reports Unknown.
        /// </summary>
        public virtual eDataInfoType DataInfoType { get { return eDataInfoType.Unknown; } }
        /// <summary>
        /// Column indices are positional: Key is column 0, and each subclass continues numbering
        /// after its base's last column.
        /// </summary>
        [Column(0)] public int Key;
    }

    //! 스테이지 InfoData
    [Serializable]
    [Table(0)]
    public class DtDataInfo_Stage : DtDataInfo
    {
        public override eDataInfoType DataInfoType { get { return eDataInfoType.StageInfo; } }

        [Column(1)] public int StageIndex;
        [Column(2)] public int LevelIndex;
        [Column(3)] public int StartMoney;
        [Column(4)] public int StartHeart;
        [Column(5)] public float TimeAttack;
        [Column(6)] public ePathType PathType;
        [Column(7)] public eGameMode GameMode;
        [Column(8)] public string StageBGMName;
        [Column(9)] public string BackgroundResourceName;
        [Column(10)] public string CastleResourceName;
        [Column(11)] public string Desc;
    }

    //! 스테이지 별 웨이브 관련
    [Serializable]
    [Table(0)]
    public class DtDataInfo_StageAttacker : DtDataInfo
    {
        public override eDataInfoType DataInfoType { get { return eDataInfoType.StageAttacker; } }

        [Column(1)] public int Stage;
        [Column(2)] public int StageLevel;
        [Column(3)] public int Wave;
        [Column(4)] public int Type;
        
        [Column(5)] public int AddHp;
        [Column(6)] public int AddMoveSpeed;
        [Column(7)] public int StartPosition;

        /// <summary>
        /// Attacker row resolved from Type on the first read and cached. A failed lookup leaves the
        /// cache null, so the next read searches again.
        /// </summary>
        DtDataInfo_Attacker _attacker_buf;
        public DtDataInfo_Attacker DataInfo_Attacker
        {
            get
            {
                if(_attacker_buf == null)
                {
                    _attacker_buf = DtDataInfoManager.FindAttacker(this.Type);
                }
                return _attacker_buf;
            }
        }
    }

    //! 스테이지 별 타입 관련
    [Serializable]
    [Table(0)]
    public class DtDataInfo_StageDefender : DtDataInfo
    {
        public override eDataInfoType DataInfoType { get { return eDataInfoType.StageDefender; } }

        [Column(1)] public int DefenderKey;
        [Column(2)] public int Stage;
        [Column(3)] public int StageLevel;

        /// <summary>
        /// Same lazy cache as DataInfo_Attacker, keyed by DefenderKey.
        /// </summary>
        DtDataInfo_Defender _defender_buf;
        public DtDataInfo_Defender Defender
        {
            get
            {
                if (_defender_buf == null)
                {
                    _defender_buf = DtDataInfoManager.FindDefender(this.DefenderKey);
                }
                return _defender_buf;
            }
        }
    }

    //! Actor 관련
    [Serializable]
    [Table(0)]
    public abstract class DtDataInfo_Actor_base : DtDataInfo
    {
        /// <summary>
        /// Shared columns 1 and 2, which is why derived actor rows start at column 3.
        /// </summary>
        [Column(1)] public string Name;
        [Column(2)] public string ResourceName;
    }

    [Serializable]
    [Table(0)]
    public class DtDataInfo_Attacker : DtDataInfo_Actor_base
    {
        public override eDataInfoType DataInfoType { get { return eDataInfoType.Attacker; } }

        [Column(3)] public int Level;
        [Column(4)] public int HP;
        [Column(5)] public int MP;
        [Column(6)] public float MoveSpeed;
        [Column(7)] public int RewardScore;
        [Column(8)] public int CombatDataKey;
        [Column(9)] public int SkillDataKey;
        [Column(10)] public string BirthEffectName;
        [Column(11)] public string RemoveEffectName;
        [Column(12)] public string Desc;

        /// <summary>
        /// Looked up on every access rather than cached; CombatDataKey and SkillDataKey both index
        /// the same combat table.
        /// </summary>
        public DtDataInfo_Combat CombatData { get { return DtDataInfoManager.FindCombatData(CombatDataKey); } }
        public DtDataInfo_Combat SkillData { get { return DtDataInfoManager.FindCombatData(SkillDataKey); } }
    }

    [Serializable]
    [Table(0)]
    public class DtDataInfo_Defender : DtDataInfo_Actor_base
    {
        public override eDataInfoType DataInfoType { get { return eDataInfoType.Defender; } }

        [Column(3)] public int Level;
        [Column(4)] public int UpgradeGuid;
        [Column(5)] public eDefenderRank DefenderRank;
        [Column(6)] public float RotSpeed;
        [Column(7)] public int CostBuy;
        [Column(8)] public int CostSell;
        [Column(9)] public int CombatDataKey;
        [Column(10)] public string BirthEffectName;
        [Column(11)] public string RemoveEffectName;
        [Column(12)] public string IconPath;
        [Column(13)] public string Desc;

        /// <summary>
        /// Uncached lookup on each read, like the attacker's CombatData.
        /// </summary>
        public DtDataInfo_Combat CombatData { get { return DtDataInfoManager.FindCombatData(CombatDataKey); } }
    }
}
