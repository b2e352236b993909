/*
 * A poison tower that launches its projectile from the Bone_EFF point like the other towers, and
 * searches for targets by passing the projectile's abnormal data instead of the random-target
 * flag.
 */
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtDefender_Gawoo_Posion : DtDefender
    {

        protected override DtBullet FireBullet()
        {
            if (_attackTarget == null)
                return null;

            var bullet = DtPrefabManager.Instance.NewBullet(DataInfo.Defender.CombatData.Projectile_Name);
            bullet.gameObject.SetActive(true);

            Transform parent = DtObjectManager.Instance.GetGroupObject(DtObjectManager.eObjectType.Effect);
            bullet.Initialize(this, RootBones.Bone_EFF.position, _attackTarget, _attackTarget.Position, DataInfo.Defender.CombatData, parent);


            return bullet;
        }
        // 특수능력대상 찾기(타워 사정거리 기준)
        protected override void FindTarget()
        {
            // Non-Shoot towers leave their state and target untouched.
            if (DataInfo.Defender.CombatData.AttackType != eAttackType.Shoot)
                return;

            float atkRange = DataInfo.Defender.CombatData.AttackRange;
            // CombatData.AbnormalData is passed to a different SearchActor overload from the base
            // one, taking the place of the RandomTargetDefender flag.
            _attackTarget = StageActor.SearchActor(Position, atkRange, eActorType.Attacker, DataInfo_Defender.CombatData.AbnormalData);
            if (_attackTarget == null || (_attackTarget != null && ((DtAttacker)_attackTarget).AttackerActionState == eAttackerState.None && ((DtAttacker)_attackTarget).AttackerActionState == eAttackerState.Die))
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
    }
}
