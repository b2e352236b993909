/*
 * Base class for towers. Initialize finds the HUD and effect bones, starts in Ready with at least
 * 10 health and hides the construction egg on its tile; Update then runs a state machine on each
 * unpaused frame. Ready waits for the intro clip and goes to Idle. Idle searches for an attacker
 * in range and switches to Attack, which drives the attack animation and faces the target.
 * OnAttack returns the tower to Idle and calls FireBullet, which subclasses override to launch a
 * projectile.
 */
using UnityEngine;

namespace Zensator.DinoTower
{
    public abstract class DtDefender : DtActor
    {
        public int UpgradeGrade { get; set; } = 0;

        public override eActorType ActorType => eActorType.Defender;

        [System.Serializable]
        public class NRootBone
        {
            public Transform Bone_HUD;
            public Transform Bone_EFF;
        }
        public NRootBone RootBones = new NRootBone();

        public DtDataInfo_Defender DataInfo_Defender => DataInfo.Defender;

        public eDefenderState DefenderActionState
        {
            get => ActorState.ActionState_Defender;
            set => ActorState.ActionState_Defender = value;
        }
        public DtTileMap MyTile;
  
        /// <summary>
        /// UnityEngine.Random.Range with int arguments excludes the upper bound, hence the + 1, so
        /// MinDamage 5 and MaxDamage 8 gives 5, 6, 7 or 8.
        /// </summary>
        public virtual int AttackPower => Random.Range(DataInfo.Defender.CombatData.MinDamage, DataInfo.Defender.CombatData.MaxDamage + 1);

        public bool RandomTargetDefender = true;

        protected DtActor _attackTarget;
        protected Vector3 _attackPoint;

        public override void Initialize(eActorType actortype, JDataInfo di, Vector3 initTilePos)
        {
            base.Initialize(actortype, di, initTilePos);

            initBone();

            DefenderActionState = eDefenderState.Ready;
            
            // Health is raised to at least 10, e.g. 4 becomes 10 while 25 stays.
            ActorState._hp = Mathf.Max(ActorState._hp, 10);
            // MyTile must be assigned before Initialize, since the egg on that tile is hidden
            // here.
            MyTile.Egg.gameObject.SetActive(false);
        }


        public void initBone()
        {
            // Scans this object and its active descendants and stops once both bones are set.
            // Bone_EFF takes the transform named Att_Distance, which subclasses use as the
            // projectile start point. A name that is not found leaves its bone null.
            Transform[] children = this.GetComponentsInChildren<Transform>();
            foreach (Transform child in children)
            {
                if (RootBones.Bone_EFF != null && RootBones.Bone_HUD != null)
                {
                    break;
                }

                if(child.gameObject.name == "Bone_HUD")
                {
                    RootBones.Bone_HUD = child;
                }
                else if (child.gameObject.name == "Att_Distance")
                {
                    RootBones.Bone_EFF = child;
                }
               
            }

            return;
        }
        public void Update()
        {
            if (DtDataCenter.Pause)
                return;

            ResetSpeed();
            UpdateAbnormal();
            updateDefender();
        }

        protected virtual void updateDefender()
        {
            switch(DefenderActionState)
            {
                case eDefenderState.Ready: update_Ready(); break;
                case eDefenderState.Idle: update_Idle(); break;
                case eDefenderState.Attack: update_Attack(); break;
                case eDefenderState.Skill: update_Skill(); break;
                case eDefenderState.Die: update_Die();break;
            }
        }

        protected virtual void update_Ready()
        {
            AnimationClip clip = ActorState._animator.GetCurrentAnimatorClipInfo(0)[0].clip;
            if(clip.name.Contains("ReadyMotion"))
            {
                AnimatorStateInfo animState = ActorState._animator.GetCurrentAnimatorStateInfo(0);
                if(animState.normalizedTime >= 1.0f)
                {
                    ActorState._animator.SetTrigger(AniTriggerName.Ready);
                    DefenderActionState = eDefenderState.Idle;
                }
            }
        }

        protected virtual void update_Idle()
        {
            // While CheckApplyAbnormals reports Sturn, no target search runs and the state stays
            // as it is.
            if (Abnormals.CheckApplyAbnormals(eAbnormalType.Sturn))
                return;

            FindTarget();
        }

        /// <summary>
        /// Runs every frame in Attack. Animator speed follows CombatData.AttackSpeed, the Attack
        /// trigger is set again, and the tower turns toward its target. The state changes only when
        /// something else sets it, such as OnAttack.
        /// </summary>
        protected virtual void update_Attack()
        {
            AnimatorSpeed = DataInfo_Defender.CombatData.AttackSpeed;
            ActorState._animator.SetTrigger("Attack");
            RotateToward();
        }
        protected virtual void update_Skill()
        {

        }
        protected virtual void update_Die()
        {
            OnDie();
        }


        /// <summary>
        /// Only Shoot towers search; others keep their state and target. The search covers
        /// AttackRange around the tower for attackers and passes RandomTargetDefender as the last
        /// argument.
        /// </summary>
        protected virtual void FindTarget()
        {
            if (DataInfo.Defender.CombatData.AttackType != eAttackType.Shoot)
                return;

            float atkRange = DataInfo.Defender.CombatData.AttackRange;
            _attackTarget = StageActor.SearchActor(Position, atkRange, eActorType.Attacker, RandomTargetDefender);
            // No target, or one in the None or Die state, sends the tower to Idle.
            if (_attackTarget == null || (_attackTarget != null && (((DtAttacker)_attackTarget).AttackerActionState == eAttackerState.None || ((DtAttacker)_attackTarget).AttackerActionState == eAttackerState.Die)))
            {
                DefenderActionState = eDefenderState.Idle;
                ActorState._animator.SetTrigger(AniTriggerName.AttackStop);
                DtLogger.Write_NOTICE($"타겟없음 - [{DataInfo.Defender.Name}] -[{Position.x},{Position.z}]");
            }
            else
            {
                DefenderActionState = eDefenderState.Attack;
                DtLogger.Write_NOTICE($"타겟설정 - [{DataInfo.Defender.Name}] -[{Position.x},{Position.z}]");
            }
        }

        protected virtual void RotateToward()
        {
            if (_attackTarget == null)
                return;

            LookAt(_attackTarget, true);
        }


        /// <summary>
        /// The base class launches nothing. Subclasses return the bullet they launched, and
        /// OnAttack ignores the result.
        /// </summary>
        protected virtual DtBullet FireBullet()
        {
            return null;
        }

        protected override void EmitBirthEffect(Vector3 worldPos)
        {
            if (string.IsNullOrEmpty(DataInfo.Defender.BirthEffectName) == false)
            {
                var effect = DtPrefabManager.Instance.NewEffect(DataInfo.Defender.BirthEffectName, worldPos, Quaternion.identity, DtObjectManager.Instance.GetGroupObject(DtObjectManager.eObjectType.Effect));
                effect.GetComponentInChildren<ParticleSystem>(true)?.Play(true);
            }
        }

        protected override void EmitDestroyEffect(Vector3 worldPos)
        {
            if (string.IsNullOrEmpty(DataInfo.Defender.RemoveEffectName) == false)
            {
                var effect = DtPrefabManager.Instance.NewEffect(DataInfo.Defender.RemoveEffectName, worldPos, Quaternion.identity, DtObjectManager.Instance.GetGroupObject(DtObjectManager.eObjectType.Effect));
                ParticleSystem ps = effect.GetComponent<ParticleSystem>();
                if(ps == null) //하위의 ParticleSystem으로
                {
                    ps = effect.GetComponentInChildren<ParticleSystem>(true);
                }

                ps?.Play(true);
                
            }
        }
        /// <summary>
        /// Idle is set first, so the next frame searches again even when nothing is fired for lack
        /// of a target or a projectile name.
        /// </summary>
        protected void OnAttack()
        {
            DefenderActionState = eDefenderState.Idle;
            if (_attackTarget == null || string.IsNullOrEmpty(DataInfo.Defender.CombatData.Projectile_Name))
                return;

            FireBullet();
        }

    }
}
