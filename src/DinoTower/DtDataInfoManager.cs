/*
 * Holds the game's static data tables and the per-player save data, and loads both through one
 * manager. Each table row class maps spreadsheet columns to fields through Column attributes, and
 * its Table attribute names the table type it belongs to. DtDataInfoManager keeps one key-to-row
 * dictionary per eDataInfoType and fills them either from an Excel workbook or from a serialized
 * asset. It then exposes static finders that the row classes and player data call back into. The
 * player data classes (inventory, defenders, stages, user) link to table rows by integer keys and
 * resolve them through those finders.
 */
using FlexFramework.Excel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Zensator.DinoTower
{
    /// <summary>
    /// One quiz question row. The choice columns are only usable through ProblemItems and GetEx
    /// after DataVerification has run.
    /// </summary>
    [Serializable]
    [Table((int)eDataInfoType.QuestTable)]
    public class DtDataInfo_QuestTable : DtDataInfo
    {
        [Column(1)]
        public int             Grade;
        [Column(2)]
        public eQuestType      QuestType;
        [Column(3)]
        public int             Stage;
        [Column(4)]
        public int             Difficulty;
        [Column(5)]
        public string          Description;
        [Column(6)]
        public string          Answer;                /// 정답
        [Column(7)]
        protected string         Param1; ///< 보기
        [Column(8)]
        protected string         Param2; ///< 보기
        [Column(9)]
        protected string         Param3; ///< 보기
        [Column(10)]  
        protected string         Param4; ///< 보기
        [Column(11)]
        public string          Explanation;           /// 퀴즈 해설        
        [Column(12)]
        public string          Hint;                  /// 퀴즈 힌트
        /// <summary>
        /// Set only by DataVerification and left false by default until it runs.
        /// </summary>
        public bool            QuestDataValidity;    
        public override eDataInfoType DataInfoType { get { return eDataInfoType.QuestTable; } }

        /// <summary>
        /// Reward grows with both stage and difficulty, e.g. Stage 2, Difficulty 3 gives 2*3*30 =
        /// 180.
        /// </summary>
        public int CollectScore()
        {
            return Stage * Difficulty * 30;
        }

        /// <summary>
        /// Same product as the score at a third of the rate, e.g. Stage 2, Difficulty 3 gives 60
        /// gold.
        /// </summary>
        public int CollectGold()
        {
            return Stage * Difficulty * 10;
        }

        /// <summary>
        /// Filled by DataVerification with the non-empty choices in column order, so its indexes
        /// shift when an earlier choice is blank.
        /// </summary>
        public List<string> ProblemItems = new List<string>();
        /// <summary>
        /// Marks the question valid only if it has an answer and, for OX and 단답식 types, exactly 2
        /// or 4 filled choices. Other quest types pass with at least one choice. Each failure after
        /// the answer check logs the quest type and Key.
        /// </summary>
        public void DataVerification()
        {
            // This early return happens before ProblemItems is rebuilt, so the list keeps whatever
            // it held before.
            if (string.IsNullOrEmpty(Answer))
            {
                QuestDataValidity = false;
                return;
            }

            ProblemItems.Clear();
            ProblemItems.Add(Param1);
            ProblemItems.Add(Param2);
            ProblemItems.Add(Param3);
            ProblemItems.Add(Param4);

            // Blank choices are dropped, so e.g. Param1 = "O", Param2 = "X", Param3 and Param4
            // empty leaves a count of 2, which an OX question accepts.
            ProblemItems.RemoveAll(c => (c == null) || (c == ""));
            if (ProblemItems.Contains(null) || ProblemItems.Contains(string.Empty) || ProblemItems.Count == 0)
            {
                QuestDataValidity = false;
                DtLogger.Write_NOTICE($"문제있음[{QuestType}]  - {Key}번 문제");
                return;
            }

            if (QuestType == eQuestType.OX && ProblemItems.Count != 2)
            {
                QuestDataValidity = false;
                DtLogger.Write_NOTICE($"문제있음[{QuestType}]  - {Key}번 문제");
                return;
            }

            // A four-choice question needs exactly four filled choices.
            if (QuestType == eQuestType.단답식 && ProblemItems.Count != 4)
            {
                QuestDataValidity = false;
                DtLogger.Write_NOTICE($"문제있음[{QuestType}]  - {Key}번 문제");
                return;
            }

            QuestDataValidity = true;
        }

        /// <summary>
        /// Returns null past the end of the filled choices. A negative index is not guarded, and
        /// List indexing throws for it.
        /// </summary>
        public string GetEx(int index)
        {
            if (index >= ProblemItems.Count)
                return null;
            return ProblemItems[index];
        }
    }

    /// <summary>
    /// One status-effect row, reached from combat rows through their AbnormalKey.
    /// </summary>
    [Serializable]
    [Table((int)eDataInfoType.Abnormal)]
    public class DtDataInfo_Abnormal : DtDataInfo
    {
        [Column(1)]
        public string            Name;
        [Column(2)]
        public string            ResourceName;
        [Column(3)]
        public eAbnormalType     AbnormalType;
        [Column(4)]
        public int               AbnormalLevel;
        [Column(5)]
        public bool              IsOverap;
        [Column(6)]
        public int               MaxOverapCount;
        [Column(7)]
        public float             LifeTime;
        [Column(8)]
        public eAbnormalParamApplyType ApplyType;
        [Column(9)]
        public float             Damage;
        [Column(10)]
        public float             PlusParam;
        [Column(11)]
        public float             MinusParam;
        [Column(12)]
        public float             DotApplyTime;
        [Column(13)]
        public float             OccurrenceProbability;
        [Column(14)]
        public string            Desc;

        public override eDataInfoType DataInfoType { get { return eDataInfoType.Abnormal; } }
    }

    /// <summary>
    /// One attack definition. It links to another combat row and to a status effect by key.
    /// </summary>
    [Serializable]
    [Table((int)eDataInfoType.CombatData)]
    public class DtDataInfo_Combat : DtDataInfo
    {
        [Column(1)]
        public string              Name;
        [Column(2)]
        public eAttackType         AttackType;
        [Column(3)]
        public eDamageType         DamageType;
        [Column(4)]
        public int                 AbnormalKey;
        [Column(5)]
        public float               CoolTime;
        /// <summary>
        /// Looked up through FindCombatData, where -1 means no follow-up attack.
        /// </summary>
        [Column(6)]
        public int                 SubCombatDataKey;
        [Column(7)]
        public int                 MinDamage;
        [Column(8)]
        public int                 MaxDamage;
        [Column(9)]
        public float               AttackSpeed;
        [Column(10)]
        public float               AttackRange;
        [Column(11)]
        public float               AttackEffectRange;
        [Column(12)]
        public int                 ProjectileCnt;
        [Column(13)]
        public float               ProjectileSpeed;
        [Column(14)]
        public string              Projectile_Name;
        [Column(15)]
        public string              Projectile_BirthEffectName;
        [Column(16)]
        public string              Projectile_HitEffectName;
        [Column(17)]
        public string              Desc;

        public override eDataInfoType DataInfoType { get { return eDataInfoType.CombatData; } }

        /// <summary>
        /// Both properties run a fresh table lookup on every access and are not cached. A key of -1
        /// gives null from the finder.
        /// </summary>
        public DtDataInfo_Combat SubCombatData { get  { return DtDataInfoManager.FindCombatData(SubCombatDataKey); } }
        public DtDataInfo_Abnormal AbnormalData { get { return DtDataInfoManager.FindAbnormal(AbnormalKey); } }
    }

    /// <summary>
    /// Uses columns 3 to 6 for its own fields. The base class declares the fields of the lower
    /// columns.
    /// </summary>
    [Serializable]
    [Table((int)eDataInfoType.BgObject)]
    public class DtDataInfo_BgObject : DtDataInfo_Actor_base
    {
        [Column(3)]
        public int          Width;
        [Column(4)]
        public int          Height;
        [Column(5)]        
        public int          RewardGold;
        [Column(6)]
        public bool          Boss;
    }   

    [Serializable]
    [Table((int)eDataInfoType.EffectSound)]
    public class DtDataInfo_EffectSound : DtDataInfo
    {
        /// <summary>
        /// The only field here without a Column attribute.
        /// </summary>
        public int Stage;
        [Column(1)]
        public int CharacterID;
        [Column(2)]
        public string SoundName;
    }

    [Serializable]
    [Table((int)eDataInfoType.Quest)]
    public class DtDataInfo_Quest : DtDataInfo
    {
        [Column(1)]
        public int                Stage;
        [Column(2)]
        public eQuestCode         QuestCode;
        [Column(3)]
        public int                Param1;
        [Column(4)]
        public int                Param2;
        [Column(5)]
        public string             Description;
    }

    /// <summary>
    /// Skill card row. Several columns hold three-element arrays.
    /// </summary>
    [Serializable]
    [Table((int)eDataInfoType.SkillCard)]
    public class DtDataInfo_SkillCard : DtDataInfo
    {
        [Column(1)]
        public string   Name;
        [Column(2)]
        public string   NameKor;
        [Column(3)]
        public string   ResourceName;
        [Column(4)]
        public string   Rarity;
        [Column(5)]
        public eSkillCasting_Type CastingType;
        [Column(6)]
        public int      RouletteRate;
        [Column(10)]
        public int[]    Duration = new int[3];
        [Column(7)]
        public eSkillEvent   Event;
        [Column(8)]
        public eGameMode     StageType;
        [Column(9)]
        public eSkillTarget  Target;

        /// <summary>
        /// Has no Column attribute, unlike the surrounding fields.
        /// </summary>
        public int      RouletteSumRate;

        [Column(11)]
        public int      CoolTime;
        [Column(12)]
        public eSkillAction  Action;
        [Column(13)]
        public eSkillParamTarget ParamTarget;
        [Column(14)]
        public float[]     Rate = new float[3];
        [Column(15)]
        public float[]     Effect = new float[3];
        [Column(16)]
        public int[]       TargetNumber = new int[3];
        [Column(17)]
        public float[]     Effect2 = new float[3];
        [Column(18)]
        public int      Tile;
        [Column(19)]
        public int      Bullet;
        [Column(20)]
        public float    Delay;
    }

    [Serializable]
    [Table((int)eDataInfoType.SkinCard)]
    public class DtDataInfo_SkinCard : DtDataInfo
    {
        [Column(1)]
        public string    Name;
        [Column(2)]
        public string    NameKor;
        [Column(3)]
        public string    ResourcesName;
        [Column(4)]
        public string    Description;
    }
}

namespace Zensator.DinoTower
{
    /// <summary>
    /// Saved state of one defender a player owns, keyed by its table type.
    /// </summary>
    public class JNetData_Defender : JNetData
    {
        public string    OwnerObjectId;
        private DtDataInfo_Defender _dataInfo_cache;
        /// <summary>
        /// Starts at 1. Defender_get_upgradeLevel turns this single number into per-property
        /// levels.
        /// </summary>
        public int                 UpgradeLevel = 1;
        public int DefenderType;

        /// <summary>
        /// Resolves and caches the table row on first use. A null result is not cached, so the
        /// lookup repeats until it succeeds. Later changes to DefenderType do not refresh a cached
        /// row.
        /// </summary>
        public DtDataInfo_Defender DataInfo
        {
            get
            {
                if (_dataInfo_cache == null)
                {
                    _dataInfo_cache = DtDataInfoManager.FindDefender(DefenderType);
                }
                return _dataInfo_cache;
            }
        }
    }

    public class JNetData_StageInfo : JNetData
    {
        public string OwnerObjectId;
        public int    StageId;
        public eStageState State;
        /// <summary>
        /// One state per quest, three per stage.
        /// </summary>
        public eQuestState[] QuestStates = new eQuestState[3];
    }

    public class JNetData_Ranking : JNetData
    {
        public eRankingType    RankingType;
        public int             Stage;
        public float           Time;
        public int             Score;
        public string          OwnerObjectId = "";//로그인ID
        public string          NickName = "";
    }

    public class JNetData_SkillCard : JNetData
    {
        public int CardType;
        public int Level;
        public string     OwnerObjectId = "";
    }

    public class JNetData_SkinCard : JNetData
    {
        public int       _card_type;
    }

    /// <summary>
    /// A player's owned cards, equipped slots, currencies and defender upgrades.
    /// </summary>
    public class JNetData_Inventory : JNetData
    {
        public Dictionary<int, JNetData_SkillCard> SkillCards = new Dictionary<int, JNetData_SkillCard>();
        /// <summary>
        /// Each slot stores a card type id, and 0 marks an empty slot.
        /// </summary>
        public int[]                   CardSlots = new int[(int)eSkillSlot.Max];
        public Dictionary<int, JNetData_SkinCard> SkinCards = new Dictionary<int, JNetData_SkinCard>();

        public int  Crystal;
        public int  Lightning;
        public long LightningTimer;
        public int  RouletteCount;

        public JNetData_SkillCard FindCard(int skill_id )
        {            
            if( !SkillCards.ContainsKey(skill_id ) )
            {
                return null;
            }
            return SkillCards[skill_id];
        }

        public JNetData_SkinCard FindSkinCard(int skin_id)
        {
            if (!SkinCards.ContainsKey(skin_id))
            {
                return null;
            }
            return SkinCards[skin_id];
        }

        /// <summary>
        /// Overwrites any existing card with the same id with a new one whose Level is 0.
        /// </summary>
        public JNetData_SkillCard InsertCard(int skill_id )
        {
            var card = new JNetData_SkillCard {CardType = skill_id};
            SkillCards[skill_id] = card;

            return card;
        }
        public JNetData_SkinCard InsertSkinCard(int skin_id)
        {
            var card = new JNetData_SkinCard { _card_type = skin_id };
            SkinCards[skin_id] = card;

            return card;
        }

        /// <summary>
        /// Turns a slot's stored id into the owned card. It returns null for an empty slot or for
        /// an id that is not in SkillCards. An index outside 0 to eSkillSlot.Max - 1 throws.
        /// </summary>
        public JNetData_SkillCard GetCardSlotIndex(int idx)
        {
            var _type = CardSlots[idx];
            if (_type == 0)
                return null;

            return FindCard(_type);
        }

        public JNetData_SkillCard GetCardSlot(eSkillSlot slot)
        {
	        return GetCardSlotIndex((int)slot);
        }

        /// <summary>
        /// Stores only the card's type, so the slot follows whatever SkillCards holds under that
        /// id.
        /// </summary>
        public void ChangeCardSlot(int index, JNetData_SkillCard card)
        {
            CardSlots[index] = card.CardType;
            
        }

        /// <summary>
        /// Writes the skin id into the skill-slot array at the Skin position.
        /// </summary>
        public void ChangeCardSlot(JNetData_SkinCard skinCard)
        {
            CardSlots[(int)eSkillSlot.Skin] = skinCard._card_type;
        }

        public List<JNetData_SkillCard> CollectCardsInSlot_byEvent( eSkillEvent evt )
        {
            List<JNetData_SkillCard>  result = null;
            for( int i = 0; i < (int)eSkillSlot.Max; ++i )
            {
                var card = GetCardSlotIndex(i);
            }
            return result;
        }

        public Dictionary<int, JNetData_Defender> DefenderInfos = new Dictionary<int, JNetData_Defender>();

        /// <summary>
        /// Returns null for defenders the player has never upgraded.
        /// </summary>
        public JNetData_Defender FindDefender(int did)
        {
            if (DefenderInfos.ContainsKey(did))
            {
                return DefenderInfos[did];
            }

            return null;
        }

        /// <summary>
        /// For an unknown id, returns a new defender at UpgradeLevel 1 without adding it to
        /// DefenderInfos. Changes to it are therefore not kept.
        /// </summary>
        public JNetData_Defender FindOrDefaultDefender( int did )
        {
            if (DefenderInfos.ContainsKey(did))
            {
                return DefenderInfos[did];
            }

            return new JNetData_Defender
            {
                DefenderType = did,                
            };
        }

        /// <summary>
        /// Creates and registers the defender on first upgrade, then sets the level outright rather
        /// than adding to it.
        /// </summary>
        public void UpgradeDefender( int did, int level )
        {
            var info = FindDefender(did);
            if( info == null )
            {
                info = new JNetData_Defender();
                info.DefenderType = did;
                DefenderInfos.Add(did, info);
            }
            info.UpgradeLevel = level;
        }
        /// <summary>
        /// Each property owns a band of three upgrade levels starting at (int)propType * 3, and the
        /// result is 0 to 3. With propType casting to 1 (lvz 3), UpgradeLevel 3 gives 0, 4 gives 4
        /// % 3 = 1, 5 gives 2, and 6 or more gives 3. A defender that is not registered gives 0.
        /// </summary>
        public int Defender_get_upgradeLevel( int did, eDefenderUpgradeProperty propType )
        {
            int level = 0;

            var dinfo = FindDefender(did);
            if ( dinfo != null )
            {
                var lvz = (int)propType * 3;
                if (dinfo.UpgradeLevel <= lvz)
                    level = 0;
                else
                if (dinfo.UpgradeLevel >= lvz + 3)
                    level = 3;
                else
                    level = dinfo.UpgradeLevel % 3;
            }

            return level;
        }
        /// <summary>
        /// Maps the 0 to 3 level from Defender_get_upgradeLevel into a four-entry table, so the
        /// index always stays in range. Level 0 already yields the first entry, e.g. -10 for
        /// ConstructionCost. Any property not listed returns 0.
        /// </summary>
        public float Ingame_defender_get_upgradeProp(int did, eDefenderUpgradeProperty propType)
        {
            var level = Defender_get_upgradeLevel( did, propType );

            var v = 0.0f;
            switch (propType)
            {
                case eDefenderUpgradeProperty.ConstructionCost:
                    //건설비
                    v = (new[] { -10, -20, -30, -40 })[level];
                    break;
                case eDefenderUpgradeProperty.AttackPower:
                    //공격력
                    v = (new[] {1, 2, 3, 4})[level];
                    break;
                case eDefenderUpgradeProperty.AttackSpeed:
                    //공격속도
                    v = (new[] { 1, 2, 3, 4 })[level];
                    break;
                case eDefenderUpgradeProperty.DotDamage:
                    //지속피해
                    v = (new [] { 1, 2, 3, 4 })[level];
                    break;
            } //switch
            return v;
        }

    }

    /// <summary>
    /// Player profile plus inventory and per-stage progress.
    /// </summary>
    [Serializable]
    public class DtNetData_User : JNetData
    {
        public string UserId = "";
        public string Password = "";
        public string School = "";
        public int Grade = -1;
        public int Class = -1;
        public string Name = "";
        public int Number = -1;
        public string MyTeacher = "";
        public int Score = 0;
        public int TopDifficulty = 0;
        public long LastLoginedTime;
        public int LastStageClear = 0;
        public JNetData_Inventory                   Inventory = new JNetData_Inventory();
        /// <summary>
        /// Keyed by stage id.
        /// </summary>
        public Dictionary<int, JNetData_StageInfo> StageInfos = new Dictionary<int, JNetData_StageInfo>();

        /// <summary>
        /// Sets profile and score fields only. The id, password, inventory and stage data keep
        /// their current values.
        /// </summary>
        public void VirtualDataInit( string school, int grade, int myClass, string name, int number, string teacher,
                            int score, int difficulty)
        {
            School        = school;
            Grade         = grade;
            Class         = myClass;
            Name          = name;
            Number        = number;
            MyTeacher     = teacher;
            Score         = score;
            TopDifficulty = difficulty;
        }
    }
}

namespace Zensator.DinoTower
{
    /// <summary>
    /// Singleton holding every table. The static helpers all go through Instance, so LoadAll must
    /// have run before any finder is called.
    /// </summary>
    [Serializable]
    public class DtDataInfoManager : JDataInfoManager
    {
        #region Property & Constructor
        public const string ExcelPath    = "Resources/00. DataInfo/DinoTower.xlsx";
        public const string TextAssetPath = "Resources/00. DataInfo/DinoTower.txt";

        /// <summary>
        /// Null if the shared base instance is missing or is another manager type.
        /// </summary>
        public static DtDataInfoManager Instance
        {
            get
            {
                return _instance as DtDataInfoManager;
            }
        }

        public static Dictionary<int,DtDataInfo>[] AllDatas { get { return Instance._allDatas; } }
        /// <summary>
        /// Indexed by (int)eDataInfoType, with one dictionary per table type.
        /// </summary>
        protected Dictionary<int,DtDataInfo>[] _allDatas = new Dictionary<int,DtDataInfo>[(int)eDataInfoType.Max];

        /// <summary>
        /// Every slot gets a dictionary here, so finders never see a null table.
        /// </summary>
        protected DtDataInfoManager() : base()
        {
            for( int i = 0; i < (int)eDataInfoType.Max; ++i )
                _allDatas[i] = new Dictionary<int,DtDataInfo>();
        }
        #endregion

        #region Public Member Function

        /// <summary>
        /// Swaps in new dictionaries instead of emptying the old ones. Collections handed out
        /// earlier by GetDataInfos keep their old rows.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            for (int i = 0; i < (int)eDataInfoType.Max; ++i)
                _allDatas[i] = new Dictionary<int, DtDataInfo>();
        }
        #region static Member
        /// <summary>
        /// Dictionary.Add throws ArgumentException when the key already exists in that table.
        /// </summary>
        public static void AddDataInfo( eDataInfoType di, DtDataInfo data )
        {
            AllDatas[(int) di].Add(data.Key, data);
        }

        public static DtDataInfo Find( eDataInfoType di, int key )
        { 
            // GetValue is used here rather than the indexer. What it returns for a missing key is
            // decided by that helper.
            return AllDatas[(int)di].GetValue(key);  
        }

        public static Dictionary<int, DtDataInfo> GetDataInfos( eDataInfoType di )
        {
            return AllDatas[(int)di];
        }

        public static int GetDataInfoCount(eDataInfoType di)
        {
            return AllDatas[(int)di].Count;
        }

        public static DtDataInfo_Attacker FindAttacker( int key )
        {
            return (DtDataInfo_Attacker)Find( eDataInfoType.Attacker, key );
        }

        public static DtDataInfo_Defender FindDefender( int key )
        {
            return (DtDataInfo_Defender)Find( eDataInfoType.Defender, key );
        }

        /// <summary>
        /// Scans the table in dictionary order and returns the first row matching defender, stage
        /// and level, or null. Cast throws if a row of another type is stored in this table.
        /// </summary>
        public static DtDataInfo_StageDefender FindStageDefender(int defenderGuid, int stage, int level)
        {

            return GetDataInfos(eDataInfoType.StageDefender)
                .Values.Cast<DtDataInfo_StageDefender>()
                .FirstOrDefault(di =>
                di.DefenderKey == defenderGuid &&
                di.Stage == stage &&
                di.StageLevel == level);
        }

        public static DtDataInfo_Combat FindCombatData( int key )
        {
            // -1 is the "none" key used by combat link fields, and it short-circuits to null.
            if( key == -1)
                return null;
            return (DtDataInfo_Combat)Find( eDataInfoType.CombatData, key );
        }

        public static DtDataInfo_Abnormal FindAbnormal( int key )
        {
            if( key == -1 )
                return null;
            return (DtDataInfo_Abnormal)Find( eDataInfoType.Abnormal, key );
        }

        /// <summary>
        /// Linear search returning the first stage row with both matching indexes, or null.
        /// </summary>
        public static DtDataInfo_Stage FindStageInfo(int stage, int level)
        {
            var stageDatas = AllDatas[(int)eDataInfoType.StageInfo].Values;
            DtDataInfo_Stage result = null;
            foreach (var data in stageDatas)
            {
                var stageData = data as DtDataInfo_Stage;
                if (stageData.StageIndex == stage && stageData.LevelIndex == level)
                {
                    result = stageData;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// OfType skips rows of other types. It returns an empty array when nothing matches.
        /// </summary>
        public static DtDataInfo_StageAttacker[] CollectStageAttacker(int stage, int stagelevel)
        {            
            return GetDataInfos(eDataInfoType.StageAttacker).Values.OfType<DtDataInfo_StageAttacker>().Where( di => di.Stage == stage && di.StageLevel == stagelevel ).ToArray();
        }
        public static DtDataInfo_StageDefender[] CollectStageDefender( int stage, int stagelevel )
        {
            return GetDataInfos(eDataInfoType.StageDefender).Values.OfType<DtDataInfo_StageDefender>().Where(di => di.Stage == stage && di.StageLevel == stagelevel).ToArray();
        }            

        public static DtDataInfo_QuestTable FindQusetTableData( int key )
        {
            return (DtDataInfo_QuestTable)Find( eDataInfoType.QuestTable, key );
        }

        /// <summary>
        /// Returns every question for the stage, or an empty list. The foreach cast throws if the
        /// table holds another row type.
        /// </summary>
        public static List<DtDataInfo_QuestTable> FindQusetable(int stage)
        {
            List<DtDataInfo_QuestTable> result = new List<DtDataInfo_QuestTable>();
            foreach (DtDataInfo_QuestTable d in AllDatas[(int)eDataInfoType.QuestTable].Values)
            {
                if (d.Stage == stage)
                    result.Add(d);
            }

            return result;
        }

        /// <summary>
        /// Creates the singleton on first call and clears it before every load, so reloading
        /// replaces all tables. option is fixed at 1, so the binary reader runs on jsonText.bytes
        /// and the text branch is not taken.
        /// </summary>
        public static void LoadAll(TextAsset jsonText)
        {
	        var option    = 1;
            Debug.Log($"jsonText Length:{jsonText.bytes.Length.ToString()}");
	        var txtPath = Path.Combine(Application.dataPath, TextAssetPath);  //"Resources/00. DataInfo/DinoTower.txt";
            if (_instance == null)
	        {
                _instance = new DtDataInfoManager();
            }

            _instance.Clear();
	        if (option == 0)
	        {
		        _instance.ReadAllJsonText( jsonText.text );
            }
            else
	        {
                _instance.ReadAllBinaryDataInfos( jsonText.bytes );
            }
        }

        #endregion
        #endregion

        #region Virtual Member Function
		/// <summary>
		/// Fills each table from its named sheet. TryAdd skips a row whose key is already present,
		/// so the first row with a given key wins. Stage attacker rows are loaded separately
		/// because their keys are reassigned.
		/// </summary>
		public override void ImportExcelDatas(WorkBook workBook)
		{
			JDataInfoManager.LoadExcelSheet<DtDataInfo_Stage>(workBook, "StageInfo").ForEach(c => _allDatas[(int)eDataInfoType.StageInfo].TryAdd(c.Key, c));
			JDataInfoManager.LoadExcelSheet<DtDataInfo_Defender>(workBook, "Defender").ForEach(c => _allDatas[(int)eDataInfoType.Defender].TryAdd(c.Key, c));
			JDataInfoManager.LoadExcelSheet<DtDataInfo_Attacker>(workBook, "Attacker").ForEach(c => _allDatas[(int)eDataInfoType.Attacker].TryAdd(c.Key, c));
			JDataInfoManager.LoadExcelSheet<DtDataInfo_Combat>(workBook, "CombatData").ForEach(c => _allDatas[(int)eDataInfoType.CombatData].TryAdd(c.Key, c));
			JDataInfoManager.LoadExcelSheet<DtDataInfo_Abnormal>(workBook, "Abnormal").ForEach(c => _allDatas[(int)eDataInfoType.Abnormal].TryAdd(c.Key, c));
			JDataInfoManager.LoadExcelSheet<DtDataInfo_QuestTable>(workBook, "QuestTable").ForEach(c => _allDatas[(int)eDataInfoType.QuestTable].TryAdd(c.Key, c));
			JDataInfoManager.LoadExcelSheet<DtDataInfo_StageDefender>(workBook, "StageUseDefender").ForEach(c => _allDatas[(int)eDataInfoType.StageDefender].TryAdd(c.Key, c));

			loadStageActorData(workBook);
		}

		/// <summary>
		/// Joins the wave sheets in the order listed. Rows whose Type is 0 or -1 are dropped. The
		/// rest are then renumbered 0, 1, 2 and so on, replacing their sheet keys. For example, if
		/// the first sheet keeps three rows, the second sheet's rows start at key 3.
		/// </summary>
		private void loadStageActorData(WorkBook workBook)
        {
            var stageActors = new List<DtDataInfo_StageAttacker>();

            JDataInfoManager.LoadExcelSheet<DtDataInfo_StageAttacker>(workBook, $"StageWaveData1_Forest").ForEach(c => stageActors.Add(c));
            JDataInfoManager.LoadExcelSheet<DtDataInfo_StageAttacker>(workBook, $"StageWaveData2_Forest").ForEach(c => stageActors.Add(c));
            JDataInfoManager.LoadExcelSheet<DtDataInfo_StageAttacker>(workBook, $"StageWaveData3_Desert").ForEach(c => stageActors.Add(c));
            JDataInfoManager.LoadExcelSheet<DtDataInfo_StageAttacker>(workBook, $"StageWaveData4_Desert").ForEach(c => stageActors.Add(c));
            JDataInfoManager.LoadExcelSheet<DtDataInfo_StageAttacker>(workBook, $"StageWaveData5_Ice").ForEach(c => stageActors.Add(c));
            JDataInfoManager.LoadExcelSheet<DtDataInfo_StageAttacker>(workBook, $"StageWaveData6_Ice").ForEach(c => stageActors.Add(c));

            // Removing before numbering keeps the new keys contiguous.
            stageActors.RemoveAll(d => { if (d.Type == 0 || d.Type == -1) return true; return false; });

            var keyCount = 0;
            foreach( var actor in stageActors)
            {
                actor.Key = keyCount;
                _allDatas[(int)eDataInfoType.StageAttacker].TryAdd(actor.Key, actor);
                keyCount++;
            }

            DtLogger.Write_NOTICE($"Total Stage Attacker : {stageActors.Count}");
        }

        /// <summary>
        /// Runs OnDeserialized on every row of every table after loading, so rows can set up
        /// derived state.
        /// </summary>
        public override void OnLoad()
        {
            foreach( var arrayItem in _allDatas )
            {
                foreach (var item in arrayItem.Values)
                {
                    item.OnDeserialized();
                }
            }
        }

        /// <summary>
        /// Shares the source's array rather than copying it. Later Clear or AddDataInfo on either
        /// manager therefore changes the tables both see.
        /// </summary>
        public override void CloneDataInfos(JDataInfoManager src)
        {
            var origin = (DtDataInfoManager)src;
            _allDatas = origin._allDatas;
        }
        #endregion //Virtual Member Function
    }
}
