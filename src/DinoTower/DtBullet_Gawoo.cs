/*
 * A projectile that moves straight toward its target in full 3D, or to a fixed point when it has
 * none. On arrival it runs the base hit handling, deals AttackPower damage and destroys itself,
 * with no damage number or hit sound.
 */
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtBullet_Gawoo : DtBullet
    {
        public override void Initialize(DtActor owner, Vector3 startPos, DtActor target, Vector3 targetPos, DtDataInfo_Combat di, Transform parent = null)
        {
            // A live target's position overrides targetPos.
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

            var isMoveDone = MoveTowards(TargetPoint, MoveSpeed * Time.deltaTime);

            if(isMoveDone)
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
