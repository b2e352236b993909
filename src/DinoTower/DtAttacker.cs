/*
 * Drives one wave enemy along the tile path to the castle. Initialize sets speed and health from
 * level data plus stage bonuses and faces the path, then Update runs a state machine on each
 * unpaused frame. Ready waits out the intro clips. Move walks tile to tile by each tile's move
 * direction, and the skill cooldown can cut it into Skill; an End tile hands the actor to the
 * stage. OnAttack damages the castle and OnSkill fires skill projectiles at nearby defenders. Zero
 * health forces Die, where OnDie plays the death, fades the meshes, then removes the actor and
 * counts it in the wave.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
namespace Zensator.DinoTower
{
    public class DtAttacker : DtActor
    {

        public override eActorType ActorType => eActorType.Attacker;


        /// <summary>
        /// Per-actor runtime state. TargetCastle is set on reaching the End tile and is used by
        /// OnAttack for the hit effect. SkillTimer builds toward the skill cooldown. SkillFire is
        /// raised by OnSkill and cleared when the Skill state ends. DeadAlphaTime counts down from
        /// 1 during the death fade. SkillTarget holds the defenders picked for the current skill.
        /// </summary>
        [System.Serializable]
        public class NAttackerState
        {
            public DtCastle TargetCastle; //목표
            public float SkillTimer; //스킬시간
            public bool SkillFire; //스킬발사체 처리 여부
            public float DeadAlphaTime = 1.0f; //알파처리 시간
            public List<DtDefender> SkillTarget = new List<DtDefender>(); //스킬 타겟
        }
        public NAttackerState AState = new NAttackerState();

        /// <summary>
        /// Tile coordinates for the walk. CurrentTilePosition is the tile last reached, and
        /// NextTilePosition is one step along that tile's move direction; it is converted with
        /// DtBase.TileToWorld when distances are measured.
        /// </summary>
        [System.Serializable]
        public class NAttackerMovement
        {
            public float MoveSpeed; //이동 속도
            public Vector3 NextTilePosition; // 다음 타일 이동지점
            public Vector3 CurrentTilePosition; // 타일 이동지점
        }
        public NAttackerMovement AMovement = new NAttackerMovement();


        public eAttackerState AttackerActionState
        {
            get => ActorState.ActionState_Attacker;
            set => ActorState.ActionState_Attacker = value;
        }

        public DtDataInfo_Attacker DataInfo_Attacker => DataInfo.Attacker;
        /// <summary>
        /// OnAttack skips both the damage and the effect when this is null or empty.
        /// </summary>
        public string DefaultBulletName
        {
            get => DataInfo_Attacker.CombatData.Projectile_Name;
        }

        /// <summary>
        /// OnSkill fires nothing when this is null or empty.
        /// </summary>
        public string SkillBulletName
        {
            get => DataInfo_Attacker.SkillData.Projectile_Name;
        }

        public override void Initialize(eActorType actortype, JDataInfo di, Vector3 initTilePos)
        {
            base.Initialize(actortype, di, initTilePos);

            //기본이동
            AMovement.CurrentTilePosition = initTilePos;
            //다음 이동지점 계산
            calculateNextTilePosition();
            //이동 속도는 레벨별 이속에 보너스 이속을 더한 값
            AMovement.MoveSpeed = DataInfo.Attacker.MoveSpeed + DataInfo.StageAttacker.AddMoveSpeed;
            //체력은 레벨별 체력에 보너스 체력을 더한 값
            ActorState._hp = DataInfo.Attacker.HP + DataInfo.StageAttacker.AddHp;
            // Max health takes the starting total, e.g. level HP 100 plus a stage bonus of 20
            // gives both _hp and _maxHp 120.
            ActorState._maxHp = ActorState._hp;

            //초기 액션을 Ready로 지정
            AttackerActionState = eAttackerState.Ready;

            //Hp바 생성 처리
            DtHudManager.Instance.CreateHealthBar(this);

            //시작지점에서 다음 목표 바라보도록 설정
            Vector3 tilePos = DtBase.TileToWorld(AMovement.NextTilePosition);
            // The look point is pushed one unit past the next tile along the start tile's
            // direction, so the actor faces the path before it moves. For example, Right with the
            // next tile at world (3,0,5) looks at (4,0,5).
            eTileMoveDirection moveDirection = StageGameMap.GetTileMapByWorldPosition(Position).MoveDirection;
            switch (moveDirection)
            {
                case eTileMoveDirection.Left: tilePos.x -= 1f; break;
                case eTileMoveDirection.Right: tilePos.x += 1f; break;
                case eTileMoveDirection.Up: tilePos.z += 1f; break;
                case eTileMoveDirection.Down: tilePos.z -= 1f; break;
            }
            LookAt(tilePos, false);
        }

        public void Update()
        {
            // While paused nothing advances, including abnormal updates and the skill cooldown.
            if (DtDataCenter.Pause)
                return;

            // ResetSpeed runs before UpdateAbnormal every frame, and movementCalculation later
            // reads _moveSpeedMul, so this order decides which speed modifiers that frame's step
            // sees.
            ResetSpeed();
            UpdateAbnormal();

            // Health at or below zero overrides whatever state was running, so the Die branch in
            // updateAttacker runs on this same frame and on every later one.
            if (ActorState._hp <= 0)
            {
                AttackerActionState = eAttackerState.Die;
                ActorState._animator.SetTrigger(AniTriggerName.Ready);
            }
            updateAttacker();
        }
        private void updateAttacker()
        {
            // None has no case, so an actor in that state does nothing here until something else
            // changes its state.
            switch (AttackerActionState)
            {
                case eAttackerState.Ready: update_Ready(); break;
                case eAttackerState.Idle: update_Idle(); break;
                case eAttackerState.Move: update_Move(); break;
                case eAttackerState.Attack: update_Attack(); break;
                case eAttackerState.Skill: update_Skill(); break;
                case eAttackerState.Hit: update_Hit(); break;
                case eAttackerState.Die: update_Die(); break;
            }
        }



        #region 적 상태 처리

        /// <summary>
        /// Steps through the intro by clip name. Once a clip containing _ReadyMotion has played
        /// through (normalizedTime reaches 1), it fires the Ready trigger. Once an _Idle clip has
        /// completed one pass, it starts Move. Both checks read the same clip.
        /// </summary>
        public virtual void update_Ready()
        {
            AnimationClip clip = ActorState._animator.GetCurrentAnimatorClipInfo(0)[0].clip;
            if (clip.name.Contains("_ReadyMotion"))
            {
                AnimatorStateInfo animState = ActorState._animator.GetCurrentAnimatorStateInfo(0);
                if (animState.normalizedTime >= 1.0f)
                {
                    ActorState._animator.SetTrigger(AniTriggerName.Ready);
                }
            }
            if (clip.name.Contains("_Idle"))
            {
                AnimatorStateInfo animState = ActorState._animator.GetCurrentAnimatorStateInfo(0);
                if (animState.normalizedTime >= 1.0f)
                {
                    ActorState._animator.SetTrigger(AniTriggerName.Move);
                    AttackerActionState = eAttackerState.Move;
                }
            }
        }
        /// <summary>
        /// Idle does not move; it only lets the skill cooldown run, so a Skill can still start from
        /// here.
        /// </summary>
        public virtual void update_Idle()
        {
            update_SkillTimer();
        }
        /// <summary>
        /// The Move trigger is set every frame. When the cooldown switches to Skill on this frame,
        /// movement is skipped, so the actor stands still for the skill.
        /// </summary>
        public virtual void update_Move()
        {
            ActorState._animator.SetTrigger(AniTriggerName.Move);
            if (update_SkillTimer() == false)
                movementCalculation();
        }

        /// <summary>
        /// Leaves Skill for Move in one of two ways: the skill clip has played to its end, or the
        /// current clip is not a skill clip but OnSkill has already set SkillFire. In both cases
        /// SkillFire is cleared, so the next skill starts unfired.
        /// </summary>
        public virtual void update_Skill()
        {
            AnimationClip clip = ActorState._animator.GetCurrentAnimatorClipInfo(0)[0].clip;
            if (clip.name.Contains("_Skill"))
            {
                AnimatorStateInfo animState = ActorState._animator.GetCurrentAnimatorStateInfo(0);
                if (animState.normalizedTime >= 1.0f)
                {
                    AState.SkillFire = false;
                    AttackerActionState = eAttackerState.Move;
                    ActorState._animator.SetTrigger(AniTriggerName.Move);
                }
            }
            else
            {
                if (AState.SkillFire == true)
                {
                    AState.SkillFire = false;
                    AttackerActionState = eAttackerState.Move;
                    ActorState._animator.SetTrigger(AniTriggerName.Move);
                }
            }
        }

        /// <summary>
        /// Keeps facing the castle while the attack clip plays. When the clip finishes, the
        /// attacker sets its own Hp to 0 and enters Die.
        /// </summary>
        public virtual void update_Attack()
        {
            LookAt(DtCastle.Instance, true);
            var clip = ActorState._animator.GetCurrentAnimatorClipInfo(0)[0].clip;
            if (clip.name.Contains("_Attack"))
            {
                AnimatorStateInfo animState = ActorState._animator.GetCurrentAnimatorStateInfo(0);
                if (animState.normalizedTime >= 1.0f)
                {
                    Hp = 0;
                    AttackerActionState = eAttackerState.Die;
                }
            }
        }

        public virtual void update_Hit()
        {

        }

        /// <summary>
        /// Called every frame while dying; OnDie tells the first call apart from later ones through
        /// IsDeadMotion.
        /// </summary>
        public virtual void update_Die()
        {
            OnDie();
        }

        #endregion


        #region 적 상태 처리 유틸 - 스킬 타이머, 목표를 향한 회전, 다음 이동 계산

        /// <summary>
        /// Adds frame time only on the frames it is called (Idle and Move). On reaching
        /// SkillData.CoolTime it zeroes the timer, enters Skill and returns true. With CoolTime 5,
        /// the skill starts after about 5 seconds of Idle or Move time, and any overshoot is
        /// dropped rather than carried over. No SkillData means no skill and false.
        /// </summary>
        private bool update_SkillTimer()
        {
            if (DataInfo_Attacker.SkillData == null)
                return false;

            AState.SkillTimer += Time.deltaTime;
            if (AState.SkillTimer >= DataInfo_Attacker.SkillData.CoolTime)
            {
                AState.SkillTimer = 0;
                AttackerActionState = eAttackerState.Skill;
                Animator.SetTrigger(AniTriggerName.Skill);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs in three phases over many frames. The first call marks the death motion, triggers
        /// Die, emits the destroy effect, calls StageActor.RemoveActor with false and plays the
        /// death sound. Later calls fade the meshes until updateRemoveAlpha reports done, which
        /// sets _onRemove. Once OnRemove is true, the wave's death count rises and RemoveActor is
        /// called without the flag.
        /// </summary>
        protected override void OnDie()
        {

            if (IsDeadMotion == false)
            {
                ActorState._deadMotion = true;
                ActorState._animator.SetTrigger(AniTriggerName.Die);
                AttackerActionState = eAttackerState.Die;
                EmitDestroyEffect(Position);
                StageActor.RemoveActor(this, false);
                JSoundManager.Instance.PlayEffectSync("Effect_Attacker_Dead");
            }
            else
            {
                if (updateRemoveAlpha() == true)
                {
                    if (OnRemove == false)
                    {
                        ActorState._onRemove = true;
                    }
                }
            }

            if (OnRemove == true)
            {
                StageWave.WState.CurrentWaveAttackerDeathCount++;
                StageActor.RemoveActor(this);
            }
        }


        /// <summary>
        /// Each of the six hit overrides here makes the same single call to IsLive, so hit kinds
        /// are not told apart for attackers.
        /// </summary>
        protected override void OnHitSingle()
        {
            IsLive();
        }
        protected override void OnHitSplash()
        {
            IsLive();
        }
        protected override void OnHitDoT()
        {
            IsLive();
        }
        protected override void OnHitRange()
        {
            IsLive();
        }
        protected override void OnHitChannel()
        {
            IsLive();
        }
        protected override void OnHitChain()
        {
            IsLive();
        }
        /// <summary>
        /// Damage is the flat CombatData.MaxDamage taken from the castle's HeartCount, e.g. 3
        /// hearts with MaxDamage 1 leaves 2. The hit particle spawns at AState.TargetCastle, which
        /// movementCalculation sets on reaching the End tile.
        /// </summary>
        public void OnAttack()
        {
            if (DefaultBulletName == null || DefaultBulletName == "")
                return;

            DtCastle.Instance.HeartCount -= DataInfo_Attacker.CombatData.MaxDamage;
            Transform parent = DtObjectManager.Instance.GetGroupObject(DtObjectManager.eObjectType.Effect);
            ParticleSystem particle = DtPrefabManager.Instance.NewBullet(DefaultBulletName, AState.TargetCastle.Position, Quaternion.identity, parent).gameObject.GetComponentInChildren<ParticleSystem>(true);

            particle?.Play(true);
            JSoundManager.Instance.PlayEffectSync("Effect_Attacker_DefaultAttack");
        }


        /// <summary>
        /// Picks the targets, then spawns one skill bullet per chosen defender, aimed at its
        /// position and carrying SkillData, and plays every particle system under that bullet.
        /// SkillFire is set even when no target was found, which lets update_Skill return to Move.
        /// </summary>
        public void OnSkill()
        {
            if (DataInfo_Attacker.SkillData == null)
                return;

            if (string.IsNullOrEmpty(SkillBulletName))
                return;

            FindSkillTargetDefender();

            foreach (DtDefender target in AState.SkillTarget)
            {
                DtBullet bullet = DtPrefabManager.Instance.NewBullet(SkillBulletName);
                var parent = DtObjectManager.Instance.GetGroupObject(DtObjectManager.eObjectType.Effect);
                DtObjectManager.Instance.AttachObject(DtObjectManager.eObjectType.Effect, bullet.gameObject);
                bullet.GetComponent<DtBullet>().Initialize(this,
                                                           target.Position,
                                                           target,
                                                           target.Position,
                                                           DataInfo_Attacker.SkillData,
                                                           parent);

                JSoundManager.Instance.PlayEffectSync("Effect_Attacker_BossSturn");

                foreach (ParticleSystem ps in bullet.gameObject.GetComponentsInChildren<ParticleSystem>(true))
                {
                    ps?.Play(true);
                }
                   
                
            }
            AState.SkillFire = true;
        }

        private void movementCalculation()
        {

            // Clamping the modifier at -1 keeps the factor 1 + mul from going below zero. A -1.5
            // slow would otherwise reverse the walk; at -1 the actor stands still.
            if (ActorState._moveSpeedMul <= -1f)
            {
                ActorState._moveSpeedMul = -1f;
            }
            // For example, MoveSpeed 2 with a -0.25 slow walks at 1.5.
            float speed = AMovement.MoveSpeed;
            speed *= 1f + ActorState._moveSpeedMul;

            // The step budget is the length of (s, s) for s = speed × frame time, i.e. s × √2. At
            // speed 1.5 and 0.02 s, that is about 0.042.
            float tempSpeed = Vector2.Distance(Vector2.zero, speed * Time.deltaTime * Vector2.one);
            bool isReMove = true;
            // The loop spends the budget. A budget below 1 moves part of the way toward the next
            // tile and ends. A budget of 1 or more lands on the next tile, subtracts the distance
            // that was left and goes round again, so a long frame can cross several tiles.
            do
            {
                Vector3 thisPosition = new Vector3(Position.x, 0f, Position.z);
                Vector3 nextTile = DtBase.TileToWorld(AMovement.NextTilePosition);
                float this2NextDistance = Vector3.Distance(nextTile, thisPosition);

                // A spent or negative budget ends the loop, but the tile checks below still run
                // once on this pass.
                if (tempSpeed <= 0f)
                {
                    isReMove = false;
                }
                else if (0 < tempSpeed && tempSpeed < 1)
                {
                    Vector3 dir = nextTile - LocalPosition;
                    dir.Normalize();

                    LocalPosition = LocalPosition + dir * tempSpeed;
                    // Closer than 0.05 snaps onto NextTilePosition, so small leftovers do not
                    // leave the actor just short of the tile.
                    if (Vector3.Distance(AMovement.NextTilePosition, LocalPosition) <= 0.05f)
                    {
                        LocalPosition = AMovement.NextTilePosition;
                    }
                    tempSpeed = 0;
                }
                else
                {
                    LocalPosition = AMovement.NextTilePosition;

                    tempSpeed -= this2NextDistance;
                    AMovement.CurrentTilePosition = AMovement.NextTilePosition;

                }

                // Arrival is checked on every pass. It advances Current and Next once the position
                // has reached or passed the next tile.
                checkArrivedNextTile();


                LookAt(AMovement.NextTilePosition, true, 10f);
                var tileMap = StageGameMap.GetTileMapByWorldPosition(AMovement.CurrentTilePosition);

                // At an End tile the actor is pinned to the tile's x and z, the stage is told it
                // arrived, and the castle becomes its target. The loop stops, so no budget is
                // spent beyond the end.
                if (tileMap.TileType == eTileMapType.End)
                {
                    LocalPosition = new Vector3(tileMap.Position.x, LocalPosition.y, tileMap.Position.z);

                    StageActor.OnArrivedEndPosition(this);
                    AState.TargetCastle = DtCastle.Instance;
                    isReMove = false;
                }

            } while (isReMove);
        }
        /// <summary>
        /// The next tile is one unit along the current tile's MoveDirection, e.g. current (2,0,4)
        /// with Up gives (2,0,5). A direction outside the four cases leaves dir at zero, so Next
        /// equals Current.
        /// </summary>
        private void calculateNextTilePosition()
        {
            DtTileMap tileMap = StageGameMap.GetTileMapByWorldPosition(AMovement.CurrentTilePosition);
            Vector3 dir = Vector3.zero;
            switch (tileMap.MoveDirection)
            {
                case eTileMoveDirection.Left: dir.x = -1; break;
                case eTileMoveDirection.Right: dir.x = 1; break;
                case eTileMoveDirection.Up: dir.z = 1; break;
                case eTileMoveDirection.Down: dir.z = -1; break;
            }

            AMovement.NextTilePosition = AMovement.CurrentTilePosition + dir;
        }

        /// <summary>
        /// Arrival is judged only on the axis of travel. Moving Left, the actor has arrived once
        /// its x is at or below the next tile's x; Right means at or above, Up means z at or above,
        /// and Down means z at or below. The other axis is pinned to the next tile's lane on every
        /// call. On arrival Current becomes Next, and a new Next is computed from the new tile's
        /// direction.
        /// </summary>
        private void checkArrivedNextTile()
        {
            Vector3 orgPos = new Vector3(LocalPosition.x, LocalPosition.y, LocalPosition.z);
            DtTileMap currentTileMap = StageGameMap.GetTileMapByWorldPosition(AMovement.CurrentTilePosition);
            DtTileMap nextTileMap = StageGameMap.GetTileMapByWorldPosition(AMovement.NextTilePosition);
            bool isCalcMovePos = false;
            Vector3 nextTilePos = AMovement.NextTilePosition;
            switch (currentTileMap.MoveDirection)
            {
                case eTileMoveDirection.Left:
                    if (orgPos.x <= nextTilePos.x)
                        isCalcMovePos = true;
                    LocalPosition = new Vector3(LocalPosition.x, LocalPosition.y, nextTileMap.TilePosition.z);
                    break;
                case eTileMoveDirection.Right:
                    if (orgPos.x >= nextTilePos.x)
                        isCalcMovePos = true;
                    LocalPosition = new Vector3(LocalPosition.x, LocalPosition.y, nextTileMap.TilePosition.z);
                    break;
                case eTileMoveDirection.Up:
                    if (orgPos.z >= nextTilePos.z)
                        isCalcMovePos = true;
                    LocalPosition = new Vector3(nextTileMap.TilePosition.x, LocalPosition.y, LocalPosition.z);
                    break;
                case eTileMoveDirection.Down:
                    if (orgPos.z <= nextTilePos.z)
                        isCalcMovePos = true;
                    LocalPosition = new Vector3(nextTileMap.TilePosition.x, LocalPosition.y, LocalPosition.z);
                    break;
            }

            if (isCalcMovePos)
            {
                AMovement.CurrentTilePosition = AMovement.NextTilePosition;
                calculateNextTilePosition();
            }
        }
        #endregion

        #region  이펙트

        /// <summary>
        /// Returns false until the death clip has finished. After that, each call takes frame time
        /// off DeadAlphaTime and maps the remainder through an ease-in-out cubic curve to an alpha.
        /// It sinks the body by 0.05 units per second and writes that alpha into _Color and into
        /// the black _OutlineColor of the listed renderers. It returns true once the alpha reaches
        /// 0.
        /// </summary>
        public bool updateRemoveAlpha()
        {
            if (checkDeadMotion() == false)
                return false;

            AState.DeadAlphaTime -= Time.deltaTime;
            var nTime = JUtil.GetEaseCurveValue(eEaseCurveType.EaseInOutCubic, AState.DeadAlphaTime, 1.0f, 0f);

            transform.position -= new Vector3(0f, Time.deltaTime * 0.05f, 0f);
            foreach (SkinnedMeshRenderer target in ActorState.LstMatTarget)
            {
                // Reading Renderer.material gives this renderer its own material instance, so the
                // fade does not change other objects that share the asset.
                Material material = target.material;

                material.SetColor("_Color", new Color(1f, 1f, 1f, nTime));
                material.SetColor("_OutlineColor", new Color(0f, 0f, 0f, nTime));
                target.material = material;

                if (nTime <= 0f)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion


        /// <summary>
        /// With no birth effect name nothing spawns. Otherwise the effect is created at worldPos
        /// under the Effect group, and its first particle system, searched in inactive children
        /// too, is played.
        /// </summary>
        protected override void EmitBirthEffect(Vector3 worldPos)
        {
            if (string.IsNullOrEmpty(DataInfo_Attacker.BirthEffectName) == false)
            {
                var effect = DtPrefabManager.Instance.NewEffect(DataInfo_Attacker.BirthEffectName, worldPos, Quaternion.identity, DtObjectManager.Instance.GetGroupObject(DtObjectManager.eObjectType.Effect));
                effect.GetComponentInChildren<ParticleSystem>(true)?.Play(true);
            }
        }

        /// <summary>
        /// Works like the birth effect, but it prefers a particle system on the effect's root
        /// before searching the children.
        /// </summary>
        protected override void EmitDestroyEffect(Vector3 worldPos)
        {
            if (string.IsNullOrEmpty(DataInfo_Attacker.RemoveEffectName) == false)
            {
                var effect = DtPrefabManager.Instance.NewEffect(DataInfo_Attacker.RemoveEffectName, worldPos, Quaternion.identity, DtObjectManager.Instance.GetGroupObject(DtObjectManager.eObjectType.Effect));
                ParticleSystem ps = effect.GetComponent<ParticleSystem>();
                if (ps == null) //하위의 ParticleSystem으로
                {
                    ps = effect.GetComponentInChildren<ParticleSystem>(true);
                }

                ps?.Play(true);
            }
        }

        /// <summary>
        /// True only when the current clip's name contains _DeathMotion and it has played to
        /// normalizedTime 1. Any other clip, including frames before the Die trigger takes effect,
        /// gives false.
        /// </summary>
        private bool checkDeadMotion()
        {
            var clip = ActorState._animator.GetCurrentAnimatorClipInfo(0)[0].clip;
            if (clip.name.Contains("_DeathMotion"))
            {
                AnimatorStateInfo animState = ActorState._animator.GetCurrentAnimatorStateInfo(0);
                if (animState.normalizedTime >= 1.0f)
                {
                    return true;
                }
            }

            return false;
        }


        // 특수능력대상 찾기(타워 사정거리 기준)
        public void FindSkillTargetDefender()
        {
            // Clears the previous picks first, so defenders from an earlier skill are not carried
            // over.
            AState.SkillTarget.Clear();

            DtDataInfo_Combat combatInfoSkill = DataInfo_Attacker.SkillData;
            int projCntMax = combatInfoSkill.ProjectileCnt;

            // Candidates are defenders strictly closer than the skill's AttackRange, minus any
            // that already carry an abnormal of the type this skill applies.
            List<DtDefender> actors_defender = DtScene_InGame.Instance.StageManagers.Actor.Defenders.ToList();
            List<DtDefender> targets = new List<DtDefender>();

            actors_defender.ForEach(d => { if (Vector3.Distance(d.Position, Position) < combatInfoSkill.AttackRange) { targets.Add(d); } });
            targets.RemoveAll(ac => {
                bool isRemove = false;
                foreach (DtAbnormal_Base abnormal in ac.Abnormals.Lst)
                {
                    if(abnormal.AbnormalType == combatInfoSkill.AbnormalData.AbnormalType)
                    {
                        isRemove = true;
                        break;
                    }
                }
                return isRemove; 
            });

            int loopCnt = 0;  //조건 체크용
            int findCnt = 0;

            // With no more candidates than ProjectileCnt, all of them are taken. Otherwise random
            // picks without replacement continue until ProjectileCnt are found, e.g. 5 candidates
            // and ProjectileCnt 2 gives 2 distinct defenders. The 100-iteration cap bounds the
            // loop.
            do
            {
                if(targets.Count <= projCntMax)
                {
                    // SkillTarget now refers to the local candidate list itself, which the Clear
                    // at the next call empties.
                    AState.SkillTarget = targets; //나와 같으면 바로 추가
                    findCnt = projCntMax;
                    break;
                }

                int rand = Random.Range(0, targets.Count);
                if(0 <= rand && rand < targets.Count)
                {
                    DtDefender target = targets[rand];
                    if (AState.SkillTarget.Contains(target) == false)
                    {
                        AState.SkillTarget.Add(target);
                        targets.Remove(targets[rand]);
                        ++findCnt;
                    }
                }
          
                ++loopCnt;
            }
            while (findCnt < projCntMax && loopCnt < 100); //무한루프 방지

        }
    }
}
