/*
 * A poison projectile that homes on its target on the XZ plane with its height held at 0.6, and
 * plays a fire sound at launch. On arrival it runs the base hit handling, which may attach the
 * poison status, and deals damage. It then shows the number with a hit sound and destroys itself.
 */
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtBullet_Poison : DtBullet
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
            var isMoveDone = MoveTowardsXZ(TargetPoint, MoveSpeed * Time.deltaTime);

            //y축 0.6위치 유동에 적용 -_-!
            var pos = base.gameObject.transform.position;
            // Only the height is overwritten, and the arrival result above was already taken
            // before this reset.
            base.gameObject.transform.position = new Vector3(pos.x, 0.6f, pos.z);
            if (isMoveDone)
            {
                OnHit(Target, TargetPoint);
            }
        }

        protected override void EmitCreateEffect(Vector3 worldPos)
        {
            base.EmitCreateEffect(worldPos);
            if (!string.IsNullOrEmpty(CombatData.Projectile_BirthEffectName))
            {
                JSoundManager.Instance.PlayEffectSync("Effect_Bullet_Poison_Fire");
            }
        }

        protected override void OnHit(DtActor hitActor, Vector3 hitPoint)
        {
            base.OnHit(hitActor, hitPoint);

            DamageToActor(hitActor, AttackPower, DamageType);
            // The font and sound appear only when the hit actor still exists; damage is attempted
            // regardless.
            if(hitActor)
            {
                DtHudManager.Instance.CreateDamageFont(hitActor, (int)AttackPower);
                JSoundManager.Instance.PlayEffectSync("Effect_Bullet_Poison_Hit");
            }
            //Bullet Destroy
            Destroy(gameObject);
        }
    }
}
