/*
 * An electric projectile that tracks its target on the XZ plane at a fixed height of 0.6. On
 * hitting, it deals damage, shows the damage number and plays a hit sound. When its combat data
 * has a secondary entry, it fires chain bullets from the hit point at up to ProjectileCnt other
 * attackers near the target.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtBullet_Electric : DtBullet
    {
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
            base.gameObject.transform.position = new Vector3(pos.x, 0.6f, pos.z);
            if (isMoveDone )
            {
                OnHit(Target, TargetPoint);
            }
        }
        protected override void OnHit(DtActor hitActor, Vector3 hitPoint)
        {
            base.OnHit(hitActor, hitPoint);
            
            DamageToActor(hitActor, AttackPower, DamageType);
            // The font and sound appear only for an actor that still exists. The truncated
            // AttackPower matches the damage dealt because the roll is cached.
            if (hitActor)
            {
                DtHudManager.Instance.CreateDamageFont(hitActor, (int)AttackPower);
                JSoundManager.Instance.PlayEffectSync($"Effect_Bullet_Electric_Hit1");
            }
            //Bullet Destroy
            Destroy(gameObject);
        }
        protected override void EmitSecondEffect(Vector3 worldPos)
        {
            // Chaining needs a target and a sub-projectile name; base.OnHit has already required
            // SubCombatData to be set.
            if (null == Target || string.IsNullOrEmpty(CombatData.SubCombatData.Projectile_Name))
            {
                return;
            }
            var actors = new List<DtActor>();
            //광역 구하기
            DtScene_InGame.Instance.StageManagers.Actor.Attackers.ForEach(d => {
                // Distance is measured from the main target, so the chain spreads around it rather
                // than around the bullet.
                float distance = Vector3.Distance(TargetPosition, d.Position);

                // Attackers other than Target within the effect range of it.
                if (distance <= AttackEffectRange && Target != d)
                {
                    actors.Add(d);
                }
            });

            actors.RemoveAll(d =>
            {
                DtAttacker attacker = d as DtAttacker;
                // Attackers still spawning, dying or already dead are dropped from the candidates.
                if( attacker.AttackerActionState == eAttackerState.Spawn ||
                    attacker.AttackerActionState == eAttackerState.Die ||
                    !attacker.IsLive())
                {
                    return true;
                }

                return false;
            });

            // Target is not in the list, so myIndex is -1 and the chain starts from index 0.
            int myIndex = actors.FindIndex(d => d == Target);
            int useCount = 0;//max cnt check
            for (int i = 0; i < actors.Count; i++)
            {
                // With myIndex at -1, only the count cap limits this. With five candidates and
                // ProjectileCnt 2, only the first two in list order get a chain bullet.
                if (i > myIndex && useCount < CombatData.ProjectileCnt)
                {
                    useCount++;
                    GameObject bulletObj = DtPrefabManager.Instance.NewEffect(CombatData.SubCombatData.Projectile_Name);
                    bulletObj.SetActive(true);

                    DtBullet bullet = bulletObj.GetComponent<DtBullet>();

                    Transform parent = DtObjectManager.Instance.GetGroupObject(DtObjectManager.eObjectType.Effect);
                    // Each chain bullet takes SubCombatData for its own damage and effects, while
                    // the cap above comes from the main data. It aims 0.6 above its attacker and
                    // is then moved to this bullet's Position.
                    bullet.Initialize(Owner as DtDefender, transform.position, actors[i],
                                    actors[i].Position + new Vector3(0f, 0.6f, 0f), CombatData.SubCombatData, parent);

                    bullet.Position = Position;
                    JSoundManager.Instance.PlayEffectSync("Effect_Bullet_Electric_Fire");
                }
            }
        }

        protected override void EmitCreateEffect(Vector3 worldPos)
        {
            base.EmitCreateEffect(worldPos);
            // The fire sound plays whenever a launch effect name is set, even when the base
            // skipped the effect because the owner is not a defender.
            if (!string.IsNullOrEmpty(CombatData.Projectile_BirthEffectName))
            {
                JSoundManager.Instance.PlayEffectSync("Effect_Bullet_Electric_Fire");
            }
        }
    }
}
