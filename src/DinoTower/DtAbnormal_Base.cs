/*
 * Tracks one timed status effect on an actor. Init binds the effect data and the target, and each
 * Apply call advances a lifetime clock and a damage-over-time tick clock, then deactivates the
 * object once the lifetime runs out or the target dies. The subclasses call base.Apply first, then
 * read IsLive and the _dotApply flag it leaves behind. They apply their own effect and tint, and
 * clear _dotApply after using a tick. IsBetter compares two effects by level, and EndBuff is the
 * removal hook that subclasses override.
 */
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtAbnormal_Base : JObject
    {
        public DtDataInfo_Abnormal Data;
        protected DtActor _target;
        protected int _overapCount = 1;
        public float _lifeTime = 0f;
        /// <summary>
        /// Set by updateAbnormalTime when a tick interval completes; it stays true, with the tick
        /// clock paused, until a subclass clears it.
        /// </summary>
        protected bool _dotApply = false;
        protected float _dotTime = 0f;

        public float ColorChangeTime = 0f;
        public bool colorUp = true;
        public float ColorChangeMaxTime = 1f;

        public bool IsLive { get => _lifeTime <= MaxlifeTime; }
        /// <summary>
        /// Fraction of lifetime left: with LifeTime 5 and 2 seconds elapsed, 1 - 2/5 = 0.6. It
        /// turns negative once the effect has expired.
        /// </summary>
        public float LivePercent { get => 1f - (_lifeTime / MaxlifeTime); }

        public int Key { get => Data.Key; }
        public eAbnormalType AbnormalType { get => Data.AbnormalType; }
        public int AbnormalLevel { get => Data.AbnormalLevel; }
        public bool IsOverap { get => Data.IsOverap; }
        public int MaxOverapCount { get => Data.MaxOverapCount; }
        public float MaxlifeTime { get => Data.LifeTime; }
        public eAbnormalParamApplyType _applyType { get => Data.ApplyType; }
        public float Damage { get => Data.Damage; }
        public float PlusParam { get => Data.PlusParam; }
        public float MinusParam { get => Data.MinusParam; }
        public float DotApplyTime { get => Data.DotApplyTime; }
        public float OccurrenceProbability { get => Data.OccurrenceProbability; }

        public virtual void Init(DtDataInfo_Abnormal data, DtActor target)
        {
            // With no target the object is destroyed and Data stays unset, so every data-backed
            // property on this instance would throw.
            if (null == target)
            {
                Destroy(gameObject);
                return;
            }

            Data = data;
            _target = target;
            this.gameObject.SetActive(true);
        }
        public virtual void Apply()
        {
            updateAbnormalTime();

            if (!IsLive || null == _target || !_target.IsLive())
            {
                this.gameObject.SetActive(false);
                return;
            }
        }

        private void updateAbnormalTime()
        {
            _lifeTime += Time.deltaTime;
            if (!IsLive)
            {
                // After expiry every material of the target is reset to white, undoing the tint a
                // subclass applied.
                foreach (var m in _target.ActorState.LstMatTarget)
                {
                    var tempMat = m.material;
                    tempMat.SetColor("_Color", Color.white);
                    m.material = tempMat;
                }
            }

            if (!_dotApply)
            {
                _dotTime += Time.deltaTime;
                // The tick clock only advances while no tick is pending. With DotApplyTime 1 at 60
                // frames per second, the flag is set about once a second, as long as the subclass
                // clears it each time.
                if (_dotTime >= DotApplyTime)
                {
                    _dotApply = true;
                    _dotTime = 0f;
                }
            }
        }
        public virtual bool IsBetter(DtAbnormal_Base compareBuff)
        {
            //목록에 같은 버프 타입이 있을 경우
            if (AbnormalType == compareBuff.AbnormalType)
            {
                //레벨 높은게 더 맞음
                if (AbnormalLevel < compareBuff.AbnormalLevel)
                {
                    // True only when both effects share a type and this one has the lower level,
                    // meaning compareBuff outranks it; different types always give false.
                    return true;
                }
            }

            return false;
        }

        public virtual void EndBuff()
        {
        }
    }
}
