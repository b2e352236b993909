/*
 * Base class for projectiles. Initialize stores the owner, target, aim point and combat data,
 * places the bullet, and plays a launch effect when there is something to aim at. Each subclass's
 * Update moves the bullet and calls OnHit. OnHit attaches a status effect and spawns the hit
 * effect; for hits with a secondary combat entry it also calls EmitSecondEffect. Damage goes
 * through StageActor with Owner as the source. All combat numbers come from CombatData, which must
 * be set before any property is read.
 */
using System.Linq;
using UnityEngine;

namespace Zensator.DinoTower
{
    public abstract class DtBullet : DtObject
    {
        public DtDataInfo_Combat CombatData = null;

        public DtActor Owner = null;
        public DtActor Target = null;
        public Vector3 TargetPoint = Vector3.zero;

        public Vector3 OwnerPos { get { return Owner.transform.position; } }
        public Vector3 TargetPosition { get { return Target.Position; } }

        /// <summary>
        /// Rolled once per bullet, so the damage dealt and the damage number shown are the same.
        /// </summary>
        public float AttackPower { get { return _attackPower ??= JUtil.RandomRange(CombatData.MinDamage, CombatData.MaxDamage + 1); } }
        /// <summary>
        /// Null until AttackPower is first read, then holds the rolled value for the rest of the
        /// bullet's life.
        /// </summary>
        float? _attackPower;
        public float AttackRange { get { return CombatData.AttackRange; } }
        public float AttackEffectRange { get { return CombatData.AttackEffectRange; } }
        protected eDamageType DamageType { get { return CombatData.DamageType; } }
        public DtDataInfo_Abnormal AbnormalData { get { return CombatData.AbnormalData; } }
        protected int AbnormalKey { get { return CombatData.AbnormalKey; } }
        protected float MoveSpeed { get { return CombatData.ProjectileSpeed; } }
        public virtual void Initialize(DtActor owner, Vector3 startPos, DtActor target, Vector3 targetPos, DtDataInfo_Combat di, Transform parent = null)
        {
            this.CombatData = di;
            Owner = owner;
            Target = target;
            TargetPoint = targetPos;
            
            if (null != parent)
            {
                this.gameObject.transform.parent = parent;
            }

            // Runs after reparenting, so startPos is relative to the new parent when one is given
            // and to the current parent otherwise.
            transform.localPosition = startPos;

            // A bullet with neither a target nor an aim point gets no launch effect. An aim point
            // exactly at the world origin counts as none.
            if (null != Target || Vector3.zero != TargetPoint)
            {
                OnCreated();
            }
        }       

        protected abstract void Update();

        protected virtual void OnCreated()
        {
            EmitCreateEffect(Position);
        }

        protected virtual void OnHit(DtActor hitActor, Vector3 hitPoint)
        {
            // The status effect is attempted before the null check below; AttachAbnormal itself
            // returns early for a null or dead actor.
            if (null != CombatData.AbnormalData)
            {
                AttachAbnormal(hitActor);
            }

            EmitHitEffect(hitPoint);

            // A miss still shows the hit effect but never triggers the secondary effect.
            if (null == hitActor)
            {
                return;
            }

            //발사체 서브가 있다
            if(null != CombatData.SubCombatData)
            {
                EmitSecondEffect(Position);
            }
        }

        protected void DamageToActor(DtActor target, float damage, eDamageType damageType = eDamageType.Single)
        {
            StageActor.DamageToActor(Owner, target, damage, damageType);
        }
        protected DtActor[] GetActorsInArea()
        {
            // Returns the actors within AttackEffectRange of the bullet's current position, as
            // found by StageActor.SearchActors.
            return StageActor.SearchActors(Position, AttackEffectRange).ToArray();            
        }

        protected void AttachAbnormal(DtActor target)
        {
            DtDataInfo_Abnormal buffInfo = CombatData.AbnormalData;

            if (null == target || null == buffInfo ||
                (null != target && !target.IsLive()) || string.IsNullOrEmpty(buffInfo.ResourceName))
            {
                return;
            }

            //버프 확률 체크
            var percentage = UnityEngine.Random.Range(1, 101);
            // Unity's integer Range excludes its upper bound, so the roll is 1 to 100. The effect
            // attaches when the roll is at most OccurrenceProbability, so 30 gives a 30 percent
            // chance, 100 always attaches and 0 never does.
            if (percentage > buffInfo.OccurrenceProbability)
            {
                return;
            }

            // A fresh effect object is spawned for each successful roll and handed to the target,
            // along with its data, through AddAbnormal.
            GameObject abnormalObj = DtPrefabManager.Instance.NewEffect(buffInfo.ResourceName);
            abnormalObj.SetActive(true);

            DtAbnormal_Base abnormal = abnormalObj.GetComponent<DtAbnormal_Base>();
            target.AddAbnormal(abnormal, buffInfo);
        }

        protected virtual void EmitCreateEffect(Vector3 worldPos)
        {
            //발사 이펙트
            if (!string.IsNullOrEmpty(CombatData.Projectile_BirthEffectName))
            {
                // Only defender owners get a launch effect, and it is placed at the defender's
                // effect bone, not at worldPos.
                if (Owner.ActorType == eActorType.Defender)
                {
                    DtDefender defender = Owner as DtDefender;

                    Vector3 effPos = defender.RootBones.Bone_EFF.position;

                    Transform parent = DtObjectManager.Instance.GetGroupObject(DtObjectManager.eObjectType.Effect);
                    GameObject effectObj = DtPrefabManager.Instance.NewEffect(CombatData.Projectile_BirthEffectName, effPos, Quaternion.identity, parent);
                    effectObj.SetActive(true);

                    var particle = effectObj.GetComponent<ParticleSystem>();
                    // Falls back to the first ParticleSystem among the children when the root has
                    // none; Play(true) also starts child systems.
                    if (null == particle)
                    {
                        particle = effectObj.GetComponentInChildren<ParticleSystem>();
                    }
                    particle?.Play(true);

                    DtBulletSubEffect subEffect = effectObj.GetComponent<DtBulletSubEffect>();
                    if (null != subEffect)
                    {
                        subEffect.LookAtInit(defender.RootBones.Bone_EFF.gameObject);
                    }
                }
            }
        }
        /// <summary>
        /// Spawned at worldPos under the shared effect group, with the same particle lookup as the
        /// launch effect.
        /// </summary>
        protected virtual void EmitHitEffect(Vector3 worldPos)
        {
            if (!string.IsNullOrEmpty(CombatData.Projectile_HitEffectName))
            {
                Transform parent = DtObjectManager.Instance.GetGroupObject(DtObjectManager.eObjectType.Effect);
                GameObject effectObj = DtPrefabManager.Instance.NewEffect(CombatData.Projectile_HitEffectName, worldPos, Quaternion.identity, parent);
                effectObj.SetActive(true);

                var particle = effectObj.GetComponent<ParticleSystem>();
                if (null == particle)
                {
                    particle = effectObj.GetComponentInChildren<ParticleSystem>();
                }
                particle?.Play(true);
            }
        }
        /// <summary>
        /// Does nothing by default; DtBullet_Electric overrides it to spawn chain bullets.
        /// </summary>
        protected virtual void EmitSecondEffect(Vector3 worldPos)  { }
    }
}
