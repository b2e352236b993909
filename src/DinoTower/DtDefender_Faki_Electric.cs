/*
 * An electric tower that, on each attack, spawns and activates its projectile and launches it from
 * the Bone_EFF point at the current target's position with the tower's combat data, parented under
 * the Effect group.
 */
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtDefender_Faki_Electric : DtDefender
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
    }
}
