/*
 * An ice projectile that homes on its target on the XZ plane and plays a fire sound at launch. On
 * arrival it runs the base hit handling and deals damage. For an existing actor it also shows the
 * damage number and plays a hit sound, then it destroys itself.
 */
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtBullet_Ice : DtBullet
    {
        public override void Initialize(DtActor owner, Vector3 startPos, DtActor target, Vector3 targetPos, DtDataInfo_Combat di, Transform parent = null)
        {
            // Uses the target's position when a live target is given, otherwise targetPos.
            base.Initialize(owner, startPos, target, target ? target.Position : targetPos, di, parent);
        }

        // Update is called once per frame
        protected override void Update()
        {
            if (DtDataCenter.Pause)
            {
                return;
            }

            if (null != Target)
            {
                TargetPoint = TargetPosition;
            }

            var isMoveDone = MoveTowardsXZ(TargetPoint, MoveSpeed * Time.deltaTime, false, 0.5f);

            if (isMoveDone)
            {
                OnHit(Target, TargetPoint);
            }
        }

        protected override void EmitCreateEffect(Vector3 worldPos)
        {
            base.EmitCreateEffect(worldPos);
            // The sound depends only on the launch effect name, not on whether the base actually
            // spawned the effect.
            if (!string.IsNullOrEmpty(CombatData.Projectile_BirthEffectName))
            {
                JSoundManager.Instance.PlayEffectSync("Effect_Bullet_Ice_Fire");
            }
        }

        protected override void OnHit(DtActor hitActor, Vector3 hitPoint)
        {
            base.OnHit(hitActor, hitPoint);

            DamageToActor(hitActor, AttackPower, DamageType);
            if (hitActor)
            {
                DtHudManager.Instance.CreateDamageFont(hitActor, (int)AttackPower);
                JSoundManager.Instance.PlayEffectSync($"Effect_Bullet_Ice_Hit");
            }
            //Bullet Destroy
            Destroy(gameObject);
        }
    }
}
