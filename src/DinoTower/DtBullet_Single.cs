/*
 * A single-target projectile that moves straight toward its target in 3D, or to a fixed point. On
 * arrival it runs the base hit handling and deals AttackPower damage. For an existing actor it
 * shows the damage number and plays a hit sound, then it destroys itself.
 */
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtBullet_Single : DtBullet
    {
        public override void Initialize(DtActor owner, Vector3 startPos, DtActor target, Vector3 targetPos, DtDataInfo_Combat di, Transform parent = null)
        {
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

            // Arrival is checked every frame. Destroy removes the object, so Update does not run
            // again and the hit happens once.
            if(isMoveDone)
            {
                OnHit(Target, TargetPoint);
            }
        }

        protected override void OnHit(DtActor hitActor, Vector3 hitPoint)
        {
            base.OnHit(hitActor, hitPoint);

            DamageToActor(hitActor, AttackPower, DamageType);
            if (hitActor)
            {
                DtHudManager.Instance.CreateDamageFont(hitActor, (int)AttackPower);
                JSoundManager.Instance.PlayEffectSync($"Effect_Bullet_Electric_Hit2");
            }
            //Bullet Destroy
            Destroy(gameObject);
        }
    }
}
