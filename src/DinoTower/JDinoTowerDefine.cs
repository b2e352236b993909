namespace Zensator.DinoTower
{
    public enum eQuestType
    {
        PICK = 0,
        OX,
        /// <summary>
        /// Max counts quest kinds and is not a kind.
        /// </summary>
        Max,
        MultipleChoice = PICK,
        Pick4 = PICK,
        단답식 = PICK
    }
    public enum eQuestState
    {
        Clear = 0,  // 퀘스트를 끝낸 게임에서 상태
        Fail,
    }
    
    public enum eQuestCode
    {
        /// <summary>
        /// Quest numbers follow declaration order, starting at zero.
        /// </summary>
        Quest000 = 0,
        Quest001,
        Quest002,
        Quest003,
        Quest004,
        Quest005,
        Quest006,
        Quest007,
        Quest008,
        Quest009,
        Quest010,
        Quest011,
        Quest012,
        Quest013,
        Quest014,
        Quest015,
    }
    
    public enum eDefenderState
    {
        Ready = 0,
        Idle,
        Attack,
        Skill,
        Die
    }
    
    // 공격자 상태값
    public enum eAttackerState
    {
        Ready = 0,
        Idle, 
        Move,
        Attack,
        Skill,
        Hit,
        Die,
        None,
        Spawn
    }

    // 성의 상태값
    public enum eCastleState
    {
        Idle = 0,
        DieMotion,
        Die
    }
    public enum ePathType
    {
        Auto = 0,
        Manual,
        None,
    }
    
    public enum eTileMapType
    {
        Block = 0,  // 통행 불가능
        Construct,  // 포탑 건설이 가능한 곳
        Road,       // 공격자가 이동할 수 있는 길
        Start,      // 공격자가 등장할 시작 위치
        End,        // 종료, 성의 위치
        Castle,     // 성
        /// <summary>
        /// None follows the real tile kinds so it never collides with a map value.
        /// </summary>
        None
    }
    
    // 3개 타일맵 셀의 공용 상태 정보 (Empty, Defender, Path, ...)
    public enum eTileState
    {
        Empty = 0,
        Defender,
        Path,
        /// <summary>
        /// Max counts the real states; it is never a cell state.
        /// </summary>
        Max
    }
    
    public enum eTileMoveDirection
    {
        None = 0,
        Left,
        Right,
        Up,
        Down
    }
    
    public enum eAttackType
    {
        Almost = 0,
        Shoot,
        Max
    }
    
    public enum eSkillSlot
    {
        Passive = 0, //패시브
        Active1, //액티브1
        Active2, //액티브2
        Active3, //액티브3
        Skin, //스킨
        /// <summary>
        /// Max is the slot count, usable for array sizes.
        /// </summary>
        Max
    }

    public enum eSkillCasting_Type
    {
        Active = 0, // 액티브
        Passive, // 패시브
    }

    public enum eSkillEvent
    {
        Start_Game = 0,
        Destruction_Object,
        Destruction_Object_All,
        Start_Wave,
        Sell_Defender,
        Stage_Clear,
        Aiming_Enemydeath,
        Sk_Start,
        UseActiveSkill,
        Destruction_Gold_Object,
        /// <summary>
        /// Unknown marks an event not in the list above.
        /// </summary>
        Unknown,
    }

    public enum eAbnormalType
    {
        None = 0,
        Poison,	//중독
        Slow,	//둔화
        Sturn,	//스턴
        /// <summary>
        /// Max counts abnormal states, including None.
        /// </summary>
        InstantDeath,	//즉사        
        Max
    }

    public enum eSkillParamTarget
    {
        None = 0,
        Def_AttSpeed,		// 딜레이
        Att_MVSpeed,		// 적 이동속도
        Att_Full_HP,		// 적 HP
        Def_Range,			// 방어구 사정거리
        Def_Attack,		// 방어구 대미지
        Obj_Full_HP,
    }
    
    public enum eInGameState
    {
        Ready = 0,
        Game,
        Result
    }

    // Damage 속성
    public enum eDamageType
    {
        None = 0,   // 피해 없음
        Single,     // 단일 대상(1:1)피해
        Splash,     // 스플래시 형태의 범위피해
        Dot,        // 일정 시간동안 지속 피해
        Range,      // 방어구의 웨이포인트 영역 범위에 들어온 적 공격 시 보너스
        Channel,    // n초 피해 주고 m 유지
        Chain,      // 타겟 주변 대상에게 n 대상까지 피해
        /// <summary>
        /// Max is the number of damage kinds, not a kind.
        /// </summary>
        Max
    }
    
    public enum eStageState
    {
        Lock = 0,    // 잠김   
        ClearNormal,
        ClearAll,    // 클리어
        Fail,        // 실패
    }
    
    public enum eGameMode
    {
        All = 0,
        Normal,
        Time,
        Siege,
        /// <summary>
        /// Unknown marks a mode not in the list above.
        /// </summary>
        Unknown
    }

    public enum eSkillTarget
    {
        None = 0,
        Heart,
        All_Defender,
        All_Attacker,
        Hit_Attacker,
        Attacker,
        Boss,
        RD_Object,
        RD_Attacker,
        RD_Defender,
        All_Object,
        /// <summary>
        /// Unknown marks a target not in the list above.
        /// </summary>
        Unknown
    }

    public enum eSkillAction
    {
        None = 0,
        U_DropCash,
        U_DropGold,
        D_UpgradeGold,
        U_DefSpeed,
        U_DefAttack,
        U_DefRange,
        U_DefAttack_Obj,
        D_AttackerSpeed,
        D_Attacker_HP,
        D_BuildGold,
        D_CoolTime,

        Next_Wave,
        U_Cash,
        U_Gold,
        U_HeartLife,
        U_StageT,
        Fr_Upgrade,

        DS_Object,
        AT_Object,
        AT_Attacker,
        PC_xxxxx,
        S_Defender,
        Ch_Heart,
        W_Heart,
        Del_Defender,
    }

    public enum eDefenderUpgradeProperty
    {
        ConstructionCost = 0,
        AttackPower,
        AttackSpeed,
        DotDamage,
        /// <summary>
        /// Max gives the property count for per-property arrays.
        /// </summary>
        Max
    };
    
    public enum eAttackerSkillType
    {
        None = 0,
        Sturn
    }
    
    /// <summary>
    /// Values are distinct bits so kinds can be OR-combined into a mask; Unknown uses bit 0, so no
    /// kind is ever zero.
    /// </summary>
    public enum eActorType
    {
        Unknown = 1,
        Castle = 1<<1,
        Attacker = 1<<2,
        BgObject = 1<<3,
        Defender = 1<<4,
    }
    
    public enum eLoginResult
    {
        /// <summary>
        /// Zero is Unknown, so a result left unset is never read as success.
        /// </summary>
        Unknown = 0,
        Succeed,
        AlreadyLogined,
        WrongPassword,
        NoID,
        ExistID,
        ExistEMail,
        
    }

    public enum eNetResult
    {
        /// <summary>
        /// Zero means success, so a default value reads as Succeed.
        /// </summary>
        Succeed = 0,
        UnknownError,
        Exist,
        NotExist,
    }

    public enum eAbnormalParamApplyType
    {
        /// <summary>
        /// Says whether a value is added as a fixed amount or applied as a percentage.
        /// </summary>
        ConstValue = 0,
        Percent,
        Max
    }

    public enum eRankingType
    {
        Stage = 0,
    }
    
    public enum eUIType
    {
        Window_Logo = 0,
        Window_Lobby,
        Window_Rank,
        Window_InGame,
        Window_Loading,
        Window_ConstructMenu,
        /// <summary>
        /// Entry order fixes each window's number, so add new windows at the end.
        /// </summary>
        Window_UpgradeMenu,
        Window_QuestConfirm,
    }
    
    public enum eEffectType
    {
        Mud = 0,
        Freezing,
        Dot,
        /// <summary>
        /// None sits after Max, so code looping up to Max leaves it out.
        /// </summary>
        Max,
        None
    }
    
    public enum eDefenderRank
    {
        Normal = 0,
        Rare,
        Special,
        /// <summary>
        /// Max counts ranks and is not a rank.
        /// </summary>
        Max,
    };
    
    // 추가한 데이터 정보 Enum
    public enum eDataInfoType
    {
        StageInfo = 0,		// 스테이지 정보
        Attacker,			// 걸어오는 적의 정보
        Defender,			// 방어구 정보
        CombatData,		// 전투 관련 상수 정보
        Abnormal,			// 상태이상 정보
        StageDefender,		// 스테이지 방어구 정보
        StageAttacker,		// 스테이지 공격자 정보
        QuestTable,
        BgObject,
        EffectSound,
        Quest,
        SkillCard,
        SkinCard,
        Max,
        Unknown,
    }
}

namespace Zensator
{
    public enum eMessageBoxButton
    {
        OK = 0,
        YES,
        NO
    }

    public enum eMessageBoxType
    {
        None = 0,
        OK,
        YESNO,
    }
}
