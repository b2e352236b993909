/*
 * A scenery actor whose health and max health start at StartHP (100 unless set otherwise) and
 * whose death uses DtActor's handling unchanged.
 */
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtBgObject : DtActor
    {
        public int BgObjectType;
        public int StartHP = 100;
        public override eActorType ActorType => eActorType.BgObject;

        public override void Awake()
        {
            base.Awake();

            ActorState._maxHp = ActorState._hp = StartHP;
        }

        protected override void OnDie()
        {
            base.OnDie();
        }
    }
}
