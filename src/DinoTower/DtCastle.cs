/*
 * The castle actor. Initialize publishes it through the static Instance before the base setup and
 * fills its health from the stage's StartHeart; HeartCount reads that health as an int,
 * truncating, and writes it.
 */
using UnityEngine;
using DG.Tweening;

namespace Zensator.DinoTower
{
    public class DtCastle : DtActor
    {
        public static DtCastle Instance;
        public override eActorType ActorType => eActorType.Castle;

        public int HeartCount
        {
            get => (int)ActorState._hp;
            set => ActorState._hp = value;
        }

        public override void Initialize(eActorType actortype, JDataInfo di, Vector3 initTilePos)
        {
            Instance = this;

            base.Initialize(actortype, di, initTilePos);

            ActorState._maxHp = ActorState._hp = MainGame.Data.DataInfo_Stage.StartHeart;
        }

        public void RefreshHealthDisplay() { }
    }

}
