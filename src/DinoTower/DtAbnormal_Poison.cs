/*
 * A poison effect that takes hit points from the target on each damage tick reported by the base
 * class. The damage is either a fraction of current HP or a flat amount. While live, it pulses the
 * target's material colour between white and green. Init lifts the effect above attackers by their
 * box collider height.
 */
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtAbnormal_Poison : DtAbnormal_Base
    {
        public override void Init(DtDataInfo_Abnormal data, DtActor target)
        {
            base.Init(data, target);

            // Only attackers are offset, and only when they carry a BoxCollider; the rise equals
            // the collider's local height.
            if(target.ActorType == eActorType.Attacker)
            {
                var collider = target.GetComponent<BoxCollider>();
                if(collider != null)
                {
                    this.gameObject.transform.localPosition += new Vector3(0, collider.size.y, 0);
                }
            }
        }
        public override void Apply()
        {
            base.Apply();

            if (!IsLive)
            {
                return;
            }

            updateColor();

            // Damage waits for a pending tick. Clearing _dotApply at the end restarts the base
            // tick clock, so each interval deals damage once.
            if (!_dotApply || (null == _target || !_target.IsLive()))
            {
                return;
            }

            if (_applyType == eAbnormalParamApplyType.Percent)
            {
                float hp = _target.Hp;
                // Percent damage is truncated to an integer. Hp 250 with Damage 0.1 loses 25 and
                // drops to 225, but hp 5 would lose 0.5, which truncates to 0.
                int percentCalcHp = (int)(hp * Damage);
                _target.Hp = hp - percentCalcHp;

                DtLogger.Write_NOTICE(string.Format("독 데미지 적용[{0}->{1}]", hp, _target.Hp));
            }
            else if (_applyType == eAbnormalParamApplyType.ConstValue)
            {
                //수치 중독
                _target.Hp = _target.Hp - Damage;
            }

           _dotApply = false;
        }

        public override void EndBuff()
        {
            DtLogger.Write_NOTICE("버프 삭제 - 독");
            Destroy(this.gameObject);
        }

        public void updateColor()
        {
            ColorChangeTime += Time.deltaTime;
            // Each half-cycle lasts ColorChangeMaxTime. At percent 1 the colour snaps to its end
            // value, colorUp flips and the clock restarts, so the tint swings from white to green
            // and back.
            var percent = ColorChangeTime / ColorChangeMaxTime;
            var col = (Color.white - Color.green ) * JUtil.GetEaseCurveValue(eEaseCurveType.EaseInOutCubic, percent, 1f, 0f);


            Color target = new Color();
            if (colorUp)
                {
                    target = Color.white - col;
                    if (percent >= 1f)
                    {
                        colorUp = false;
                        target = Color.green;
                        ColorChangeTime = 0f;
                    }
                }
            else if (!colorUp)
                {
                    target = Color.green + col;
                    if (percent >= 1f)
                    {
                        colorUp = true;
                        target = Color.white;
                        ColorChangeTime = 0f;
                    }
                }

            foreach (var m in _target.ActorState.LstMatTarget)
            {
                var tempMat = m.material;
                tempMat.SetColor("_Color", target);
                m.material = tempMat;
            }

        }

    }
}
