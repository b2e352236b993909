/*
 * A projectile that follows its target on the XZ plane, or flies to a fixed point when it has
 * none. On arrival it runs the base hit handling, deals AttackPower damage and destroys itself.
 */
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtBullet_AttackerSturn : DtBullet
    {
        public override void Initialize(DtActor owner, Vector3 startPos, DtActor target, Vector3 targetPos, DtDataInfo_Combat di, Transform parent = null)
        {
            // With a live target, its position replaces targetPos. A destroyed target compares as
            // false in Unity, so targetPos is used instead.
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

        protected override void OnHit(DtActor hitActor, Vector3 hitPoint)
        {
            base.OnHit(hitActor, hitPoint);

            DamageToActor(hitActor, AttackPower, DamageType);
      
            //Bullet Destroy
            Destroy(gameObject);
        }
    }
}
