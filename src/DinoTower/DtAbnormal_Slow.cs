/*
 * A slow effect that, while live and while its target is alive, lowers the target's move speed
 * multiplier and pulses its materials between white and blue. It does not use the base damage
 * tick.
 */
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtAbnormal_Slow : DtAbnormal_Base
    {
        public override void Init(DtDataInfo_Abnormal data, DtActor target)
        {
            base.Init(data, target);

        }
        public override void Apply()
        {
            base.Apply();

            if (!IsLive)
            {
                return;
            }

            updateColor();

            if (null == _target || !_target.IsLive())
            {
                return;
            }

            // The cut repeats on every Apply call. With MinusParam 0.3, a multiplier of 1 becomes
            // 0.7 after one call and 0.4 after a second unless something resets it.
            _target.ActorState._moveSpeedMul -= MinusParam;

        }

        public override void EndBuff()
        {
            DtLogger.Write_NOTICE("버프 삭제 - 얼음");
            Destroy(this.gameObject);
        }

        public void updateColor()
        {
            ColorChangeTime += Time.deltaTime;
            // This is the same ping-pong as the poison tint. Each half-cycle lasts
            // ColorChangeMaxTime and ends by snapping to blue or white and flipping colorUp.
            var percent = ColorChangeTime / ColorChangeMaxTime;
            var col = (Color.white - Color.blue) * JUtil.GetEaseCurveValue(eEaseCurveType.EaseInOutCubic, percent, 1f, 0f);


            Color target = new Color();
            if (colorUp)
            {
                target = Color.white - col;
                if (percent >= 1f)
                {
                    colorUp = false;
                    target = Color.blue;
                    ColorChangeTime = 0f;
                }
            }
            else if (!colorUp)
            {
                target = Color.blue + col;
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
