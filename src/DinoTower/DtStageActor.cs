/*
 * Keeps the stage's list of actors and answers gameplay queries against it. Actors join through
 * AddActor, which also attaches each to its object-manager group by type, and they leave through
 * RemoveActor, RemoveAllAttackers or EndStage. Searches filter by liveness, type and distance,
 * optionally also by a view cone or by a debuff already on the target, with first, random or
 * nearest picks. DamageToActor applies hits, refreshes health bars and awards score when a
 * defender kills an attacker. The class also holds the boss and attack target, and ends Siege
 * games when the boss dies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtStageActor : DtObject
    {
        /// <summary>
        /// Actors returns this same list, so callers can change it. The typed views below are lazy
        /// and filter it again each time they are enumerated.
        /// </summary>
        public List<DtActor> _actors = new List<DtActor>();
        public List<DtActor> Actors { get { return _actors; } }

        public IEnumerable<DtAttacker> Attackers { get { return _actors.OfType<DtAttacker>(); } }
        public IEnumerable<DtDefender> Defenders { get { return _actors.OfType<DtDefender>(); } }
        public IEnumerable<DtCastle> Castles { get { return _actors.OfType<DtCastle>(); } }
        public IEnumerable<DtBgObject> BgObjects { get { return _actors.OfType<DtBgObject>(); } }
        
        private DtBgObject _bossObject;
        private DtActor _attackTargetObject;
        public DtActor AttackTargetObject
        {
            set { _attackTargetObject = value; }
            get { return _attackTargetObject; }
        }

        public DtBgObject BossObject
        {
            set { _bossObject = value; }
            get { return _bossObject; }
        }

        /// <summary>
        /// Only the attack target is reset here; the actor list is emptied in EndStage.
        /// </summary>
        public void StartStage(int stage, int level)
        {
            _attackTargetObject = null;
        }

        public void EndStage()
        {
            _actors.Clear();
            DtLogger.Write_NOTICE($"스테이지 액터 클리어");
        }

        /// <summary>
        /// A boss death wins the game only in Siege mode; in other modes nothing happens here.
        /// </summary>
        public void OnBossDead()
        {
            // 보스가 죽으면 승리
            if (DtDataCenter.GameMode == eGameMode.Siege)
            {
                MainGame.GameClear();
            }
        }


        /// <summary>
        /// Stops the attacker's movement animation, switches it to attacking, and turns it toward
        /// the castle.
        /// </summary>
        public void OnArrivedEndPosition(DtAttacker attacker)
        {
            attacker.Animator.SetTrigger(attacker.AniTriggerName.MoveStop);
            attacker.Animator.SetTrigger(attacker.AniTriggerName.Attack);
            attacker.AttackerActionState = eAttackerState.Attack;
            attacker.LookAt(DtCastle.Instance, true, 30f);
        }

        /// <summary>
        /// Null actors are ignored. An actor whose type matches none of the four cases is still
        /// listed, but is not attached to any group.
        /// </summary>
        public void AddActor(DtActor actor)
        {
            if (null == actor)
                return;

            _actors.Add(actor);

            switch (actor.ActorType)
            {
                case eActorType.Attacker:
                    DtObjectManager.Instance.AttachObject(DtObjectManager.eObjectType.Attacker, actor.gameObject);
                    break;
                case eActorType.Castle:
                    DtObjectManager.Instance.AttachObject(DtObjectManager.eObjectType.Castle, actor.gameObject);
                    break;
                case eActorType.Defender:
                    DtObjectManager.Instance.AttachObject(DtObjectManager.eObjectType.Defender, actor.gameObject);
                    break;
                case eActorType.BgObject:
                    DtObjectManager.Instance.AttachObject(DtObjectManager.eObjectType.Background, actor.gameObject);
                    break;
            }
        }

        public int AttackerCount => _actors.OfType<DtAttacker>().Count();
        
        /// <summary>
        /// destroy defaults to true. Pass false to drop the actor from searches while leaving its
        /// object alive.
        /// </summary>
        public void RemoveActor(DtActor actor, bool destroy = true)
        {
            _actors.Remove(actor);
            if (destroy)
                actor.Destroy();
        }

        /// <summary>
        /// Only live attackers are removed, and they are not destroyed; for example, 5 attackers
        /// with 2 dead returns 3. ToList takes a snapshot because removing from _actors while
        /// enumerating the lazy Attackers query would throw.
        /// </summary>
        public int RemoveAllAttackers()
        {
            var lst = Attackers.Where(a => a.IsLive()).ToList();
            var cnt = lst.Count;
            foreach (var item in lst)
            {
                _actors.Remove(item);
            }
            return cnt;
        }

        public IEnumerable<DtActor> SearchActors(Vector3 center, float range)
        {
            return _actors.Where(a => a.IsLive() && a.InRange(center, range));
        }

        public IEnumerable<DtActor> SearchActors(Vector3 center, float range, eActorType actorType)
        {
            return _actors.Where(a => a.IsLive() && a.ActorType == actorType && a.InRange(center, range));
        }

        /// <summary>
        /// When random is false, the first match in list order is returned. When random is true,
        /// one match is picked uniformly. Null comes back when nothing is in range.
        /// </summary>
        public DtActor SearchActor(Vector3 center, float range, eActorType actorType, bool random = false)
        {
            var l = SearchActors(center, range, actorType);

            if (random)
            {
                var ls = l.ToList();

                if (0 == ls.Count)
                    return null;
                if (1 == ls.Count)
                    return ls.FirstOrDefault();
                return ls[UnityEngine.Random.Range(0, ls.Count)];
            }

            return l.FirstOrDefault();
        }

        /// <summary>
        /// Prefers targets that do not already carry a live abnormal of the same type, picking one
        /// of them at random. If every candidate already has it, or none is in range, it falls back
        /// to a random pick among all matches, which may still be null.
        /// </summary>
        public DtActor SearchActor(Vector3 center, float range, eActorType actorType, DtDataInfo_Abnormal abnormal)
        {
            var ls = SearchActors(center, range, actorType).ToList();

            ls.RemoveAll(d =>
            {
                bool resp = false;
                foreach (var h in d.Abnormals.Lst)
                {
                    if (h.IsLive && h.AbnormalType == abnormal.AbnormalType)
                    {
                        resp = true;
                        break;
                    }
                }
                return resp;
            });
            
            if(0 == ls.Count)
                return SearchActor(center, range, actorType, random: true);
            if (1 == ls.Count)
                return ls.FirstOrDefault();
            return ls[UnityEngine.Random.Range(0, ls.Count)];
        }
        
        public IEnumerable<DtActor> SearchActors(Vector3 center, float range, eActorType actorType, Vector3 dir, float angle)
        {
            // Angles are measured around center, between dir and the way to each actor.
            float angleScale = angle * 0.5f;
            // angle is the full cone width, so 90 keeps actors less than 45 degrees off dir on
            // either side.
            return SearchActors(center, range, actorType).Where
                (a => Vector3.Angle(dir, a.Position - center) < angleScale);
        }

        public DtActor SearchNearestActor(Vector3 center, float range, eActorType actorType)
        {
            // Picks the live actor of the given type in range whose Distance to center is
            // smallest.
            return _actors.Where(a => a.IsLive() && a.ActorType == actorType && a.InRange(center, range)).MinBy(a => a.Distance(center));
        }

        /// <summary>
        /// Missing or dead targets are ignored. Score is awarded only when a defender's hit takes
        /// an attacker to 0 Hp or below. For example, a target at 10 Hp hit for 12 ends at -2, and
        /// its RewardScore is added and shown above the hitter. OnHit runs for every accepted hit,
        /// including killing blows.
        /// </summary>
        public void DamageToActor(DtActor hitter, DtActor target, float damage, eDamageType damageType)
        {
            if (null == target || !target.IsLive())
                return;

            target.Hp -= damage;
            target.HudSetting.HealthBar?.SetHp();

            if (null != hitter && hitter.ActorType == eActorType.Defender && target.Hp <= 0f && target.ActorType == eActorType.Attacker)
            {
                var score = ((DtAttacker)target).DataInfo_Attacker.RewardScore;
                DtDataCenter.CurrentStage.Score += score;
                DtHudManager.Instance.CreateScoreFont(hitter, "+" + score);
            }
            
            target.OnHit(damageType);
        }
    }
}
