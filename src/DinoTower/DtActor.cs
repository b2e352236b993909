/*
 * Places and tracks one stage actor (defender, attacker or castle), holding its animator trigger
 * names, data records, status effects, HUD offsets and runtime state. Awake caches the Animator.
 * Initialize must run before any effect is added, because it binds the data records by actor type,
 * snaps the actor onto the tile grid, registers it with StageActor, and creates the "Abnormals"
 * child that AddAbnormal parents effects under. Subclasses call UpdateAbnormal to end effects that
 * are no longer live and apply the rest, and they override the birth, hit, death and effect hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Zensator;
using static Zensator.DinoTower.DtBase;

namespace Zensator.DinoTower
{
    public class DtActor : DtObject
    {
        /// <summary>
        /// Initialize calls Reset, so each initialization starts from these default trigger names.
        /// </summary>
        public class NAnimationTriggerName
        {
            private string _readyTigger = "Ready";
            private string _moveTrigger = "Move";
            private string _moveStopTrigger = "MoveStop";
            private string _attackTrigger = "Attack";
            private string _attackStopTrigger = "AttackStop";
            private string _skillTrigger = "Skill";
            private string _dieTrigger = "DeadMotion";
            private string _sturnTrigger = "Abnormal_Sturn";
            private string _stopsturnTrigger = "Stop_Abnormal";
            public string Ready => _readyTigger; // 기본 대기 모션
            public string Move => _moveTrigger; // 이동 모션
            public string MoveStop => _moveStopTrigger; // 이동 멈춤
            public string Attack => _attackTrigger; // 공격 모션
            public string AttackStop => _attackStopTrigger; // 공격 멈춤
            public string Skill => _skillTrigger; // 스킬 모션
            public string Die => _dieTrigger; // 죽는 모션
            public string Strun => _sturnTrigger; // 스턴
            public string StopSturn => _stopsturnTrigger; // 스턴 멈춤

            public void Reset()
            {
                _readyTigger = "Ready";
                _moveTrigger = "Move";
                _moveStopTrigger = "MoveStop";
                _attackTrigger = "Attack";
                _attackStopTrigger = "AttackStop";
                _skillTrigger = "Skill";
                _dieTrigger = "DeadMotion";
                _sturnTrigger = "Abnormal_Sturn";
                _stopsturnTrigger = "Stop_Abnormal";
            }
        }
        [Serializable]
        public class NDataInfo
        {
            public DtDataInfo_Defender Defender; // 원본 정보
            public DtDataInfo_StageAttacker StageAttacker;
            public DtDataInfo_Attacker Attacker;
        }
        [Serializable]
        public class NAbnormals
        {
            public Transform Root; // 부속 오브젝트들의 부모
            public List<DtAbnormal_Base> Lst = new List<DtAbnormal_Base>();
            /// <summary>
            /// Matches any entry of the type in Lst, whether it is active or still live.
            /// </summary>
            public bool CheckApplyAbnormals(eAbnormalType type)
            {
                return null != Lst.Find(a => a.AbnormalType == type);
            }
        }
        [Serializable]
        public class NHud
        {
            public DtHealthBar HealthBar;
            public Vector3 HealthBarOffset = new Vector3(0, 57, 0);
            public Vector3 DamageFontOffset = new Vector3(0,25,0);

            public float ActorAttackRangeOffsetY;
            public float ActorPointerOffsetY = 0.1f;
        }
        /// <summary>
        /// Raw backing values that DtActor's Hp, MaxHp, Animator and state properties read and
        /// write.
        /// </summary>
        [Serializable]
        public class NActorState
        {
            // -------
            public float _hp;
            public float _maxHp;
            /// <summary>
            /// ResetSpeed sets this to 0, and UpdateAbnormal raises it back to -1 whenever applied
            /// effects leave it lower, so a result of -1.4 becomes -1.
            /// </summary>
            public float _moveSpeedMul;
            public float _motionSpeedMul;
            public Animator _animator;
            public bool _deadMotion;
            public bool _onRemove;

            // -------
            public eDefenderState ActionState_Defender;
            public eAttackerState ActionState_Attacker;
            public eCastleState ActionState_Castle;
            /// <summary>
            /// Holds the animator speed saved by SaveCurrentAnimationSpeed until
            /// LoadCurrentAnimationSpeed restores it.
            /// </summary>
            public float CurrentAnimationSpeed = 1;
            /// <summary>
            /// Initialize fills this with every SkinnedMeshRenderer under the actor, inactive ones
            /// included.
            /// </summary>
            public List<SkinnedMeshRenderer> LstMatTarget = new List<SkinnedMeshRenderer>();
        }

        // ----
        public NAnimationTriggerName AniTriggerName = new NAnimationTriggerName();
        public NDataInfo DataInfo = new NDataInfo();
        public NActorState ActorState = new NActorState();
        public NAbnormals Abnormals = new NAbnormals();
        public NHud HudSetting = new NHud();

        /// <summary>
        /// The base type returns Unknown, so IsLive falls back to the HP check alone and only
        /// subclasses get the per-type Die checks.
        /// </summary>
        public virtual eActorType ActorType => eActorType.Unknown;
        public Animator Animator => ActorState._animator;
        /// <summary>
        /// This has no null check on the animator, which is why ResetSpeed tests for one before
        /// setting it.
        /// </summary>
        public float AnimatorSpeed { get { return ActorState._animator.speed; } set { ActorState._animator.speed = value; } }
        public float Hp { get => ActorState._hp; set { ActorState._hp = value; } }
        public float MaxHp { get => ActorState._maxHp; set { ActorState._maxHp = value; } }
        public virtual bool IsDeadMotion => ActorState._deadMotion;
        public virtual bool OnRemove => ActorState._onRemove;

        /// <summary>
        /// An actor is live only while HP is above 0 and its state for its own type is not Die. A
        /// castle in DieMotion still counts as live.
        /// </summary>
        public bool IsLive()
        {
            bool isHpLive = ActorState._hp > 0;
            if (ActorType == eActorType.Defender) { return isHpLive && ActorState.ActionState_Defender != eDefenderState.Die; }
            if (ActorType == eActorType.Attacker) { return isHpLive && ActorState.ActionState_Attacker != eAttackerState.Die; }
            if (ActorType == eActorType.Castle) { return isHpLive && (ActorState.ActionState_Castle != eCastleState.Die || ActorState.ActionState_Castle == eCastleState.DieMotion); }
            return isHpLive;
        }       

        // ----
        public int TileX => (int)WorldToTileX(this.Position.x);
        public int TileZ => (int)WorldToTileY(this.Position.z);
        public Vector3 TilePosition => WorldToTile(this.Position);

        // ----
        public override void Awake()
        {
            base.Awake();
            // The true argument lets the search also find an Animator on a child that starts
            // inactive.
            ActorState._animator = GetComponentInChildren<Animator>(true);
        } // Awake

        /// <summary>
        /// The actortype argument, not the ActorType property, picks which data record is bound.
        /// For any type other than Defender or Attacker, the records keep their previous values.
        /// </summary>
        public virtual void Initialize(eActorType actortype, JDataInfo di, Vector3 initTilePos)
        {
            AniTriggerName.Reset();
            // Only the defender and attacker states are reset here; the castle state is left as it
            // was.
            ActorState.ActionState_Defender = eDefenderState.Ready;
            ActorState.ActionState_Attacker = eAttackerState.Ready;

            if (actortype == eActorType.Defender)
            {
                DataInfo.Defender = di as DtDataInfo_Defender;
                DataInfo.StageAttacker = null;
                DataInfo.Attacker = null;
            }
            else if (actortype == eActorType.Attacker)
            {
                DataInfo.Defender = null;
                DataInfo.StageAttacker = di as DtDataInfo_StageAttacker;
                // di must be a DtDataInfo_StageAttacker here, because its DataInfo_Attacker is
                // read straight after the cast.
                DataInfo.Attacker = DataInfo.StageAttacker.DataInfo_Attacker;
            }
            
            // initTilePos is given in tile coordinates and converted to a world position; every
            // actor starts turned 180 degrees about Y.
            Position = TileToWorld(initTilePos);
            Rotation = Quaternion.Euler(0, 180, 0);
            StageActor.AddActor(this);

            ActorState.LstMatTarget = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true).ToList();

            // 버프 부착
            Abnormals.Root = new GameObject("Abnormals").transform;
            Abnormals.Root.parent = transform;
            Abnormals.Root.localPosition = Vector3.zero;
            Abnormals.Root.localRotation = Quaternion.identity;
            Abnormals.Root.localScale = Vector3.one;
            OnBirth();
        }
        public override void OnDestroy()
        {
            // Effects parented under the root are destroyed together with it.
            if (null == Abnormals.Root) { return; }
            Destroy(Abnormals.Root.gameObject);
            base.OnDestroy();
        }
        
        protected virtual void OnBirth()
        {
            EmitBirthEffect(this.Position);
        }
        /// <summary>
        /// Unlisted damage types fall through to default and trigger no hook.
        /// </summary>
        public virtual void OnHit(eDamageType damageType)
        {
            switch (damageType)
            {
                default: break;
                case eDamageType.Single: { OnHitSingle(); break; }
                case eDamageType.Splash: { OnHitSplash(); break; }
                case eDamageType.Dot: { OnHitDoT(); break; }
                case eDamageType.Range: { OnHitRange(); break; }
                case eDamageType.Channel: { OnHitChannel(); break; }
                case eDamageType.Chain: { OnHitChain(); break; }
            }
        }
        protected virtual void OnHitSingle() { }
        protected virtual void OnHitSplash() { }
        protected virtual void OnHitDoT() { }
        protected virtual void OnHitRange() { }
        protected virtual void OnHitChannel() { }
        protected virtual void OnHitChain() { }
        protected virtual void OnDie()
        {
            // The actor is removed from StageActor before the destroy effect is emitted at its
            // last position.
            StageActor.RemoveActor(this, true);
            EmitDestroyEffect(this.Position);
        }
        protected virtual void EmitBirthEffect(Vector3 worldPos) { }
        protected virtual void EmitDestroyEffect(Vector3 worldPos) { }

        // ----
        // 버프 관련
        // ----
        public void AddAbnormal(DtAbnormal_Base buff, DtDataInfo_Abnormal di)
        {
            if (!IsLive())
            {
                Destroy(buff.gameObject);
                return;
            }

            buff.gameObject.transform.SetParent(Abnormals.Root);
            buff.transform.localPosition = Vector3.zero;
            buff.transform.localRotation = Quaternion.identity;
            buff.transform.localScale = Vector3.one;

            buff.Init(di, this);

            bool addBuffFalg = true;
            int currentLowAbnomal = -1;
            foreach (var ab in Abnormals.Lst)
            {
                // An entry matches when it is an active effect of the same type.
                if (ab.AbnormalType == di.AbnormalType && ab.gameObject.activeSelf)
                {
                    if (ab.AbnormalLevel < di.AbnormalLevel)
                    {
                        addBuffFalg = true;
                        // This index is taken before the Add below, so it still points at the old
                        // entry. For example, a level-1 entry at index 2 replaced by a level-2
                        // effect makes RemoveAbnomral(2) expire it.
                        currentLowAbnomal = Abnormals.Lst.FindIndex(d => d == ab);
                        break;
                    }
                    else if (ab.AbnormalLevel == di.AbnormalLevel && ab.LivePercent > 0.05f)
                    {
                        // 라이브 타임 체크
                        // 동 레벨 상태 -> 중첩                    

                        buff.Destroy();
                        addBuffFalg = true;
                        break;
                    }
                    else
                    {
                        // 맞는 상태 없음, 예약 정보 실패
                        buff.Destroy();
                        addBuffFalg = false;
                        break;
                    }
                }
            }
            if (!addBuffFalg) { return; }

            Abnormals.Lst.Add(buff);
            RemoveAbnomral(currentLowAbnomal);
        }
        /// <summary>
        /// The effect is only taken out of the list; nothing ends or deactivates it.
        /// </summary>
        public void RemoveAbnomral(DtAbnormal_Base buff)
        {
            if (null == buff || !Abnormals.Lst.Contains(buff)) { return; }
            Abnormals.Lst.Remove(buff);
        }
        /// <summary>
        /// The default -1 is a no-op. Otherwise the entry stays in Lst, but _lifeTime is pushed one
        /// past MaxlifeTime.
        /// </summary>
        public void RemoveAbnomral(int index = -1)
        {
            if (-1 == index) { return; }

            Abnormals.Lst[index]._lifeTime = Abnormals.Lst[index].MaxlifeTime + 1;
        }
        /// <summary>
        /// Entries that report not live are deactivated and sent EndBuff, but only null entries are
        /// dropped from Lst. Each live entry is then applied, and the move-speed multiplier is kept
        /// at -1 or above.
        /// </summary>
        protected void UpdateAbnormal()
        {
            var removebuffs = Abnormals.Lst.FindAll(d => d != null && d.IsLive == false);
            foreach (var buff in removebuffs)
            {
                buff.gameObject.SetActive(false);
                buff.EndBuff();
            }
            Abnormals.Lst.RemoveAll(d => d == null);
            foreach (var buff in Abnormals.Lst)
            {
                if (buff != null && buff.IsLive)
                {
                    buff.Apply();
                }
            }

            if (ActorState._moveSpeedMul < -1) { ActorState._moveSpeedMul = -1; }
        }

        /// <summary>
        /// Both multipliers go back to 0 and the animator speed to 1, if an animator exists.
        /// </summary>
        public void ResetSpeed()
        {
            ActorState._moveSpeedMul = 0;
            ActorState._motionSpeedMul = 0;
            if (null != ActorState._animator)
            {
                AnimatorSpeed = 1;
            }
        }
        public float Distance(DtActor target)
        {
            return Vector3.Distance(target.Position, this.Position);
        }
        public float Distance(Vector3 center)
        {
            return Vector3.Distance(center, base.Position);
        }
        /// <summary>
        /// The comparison is strict, so a point exactly at range counts as outside.
        /// </summary>
        public bool InRange(Vector3 center, float range)
        {
            return Vector3.Distance(base.Position, center) < range;
        }

        /// <summary>
        /// This pauses the animation by zeroing the speed after saving it. For example, speed 1.5
        /// is saved and later restored by LoadCurrentAnimationSpeed. A second call before the load
        /// overwrites the saved value with 0.
        /// </summary>
        public void SaveCurrentAnimationSpeed()
        {
            if (ActorState._animator != null)
            {
                ActorState.CurrentAnimationSpeed = ActorState._animator.speed;
                ActorState._animator.speed = 0;
            }
        }
        public void LoadCurrentAnimationSpeed()
        {
            if (ActorState._animator != null)
            {
                ActorState._animator.speed = ActorState.CurrentAnimationSpeed;
            }
        }
        
        /// <summary>
        /// This converts the position to tile coordinates and back to world coordinates, aligning
        /// the actor to the grid.
        /// </summary>
        public void SnapTileMap()
        {
            this.Position = TileToWorld(TilePosition);
        }

    }
}
