/*
 * A stun effect. Init forces a defender's action state to Idle, moves the effect to its HUD bone
 * and fires the stun animation trigger. Apply pulses the materials between white and gray while
 * the target lives. EndBuff fires the stop trigger, restores white materials and destroys the
 * effect.
 */
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtAbnormal_Sturn : DtAbnormal_Base
    {
        public override void Init(DtDataInfo_Abnormal data, DtActor target)
        {
            base.Init(data, target);

            // Only defenders are forced to Idle and have the effect moved to their HUD bone in
            // world space; other actor types keep the effect where it spawned.
            if(target.ActorType == eActorType.Defender)
            {
                var defender = target as DtDefender;
                defender.DefenderActionState = eDefenderState.Idle;
                this.gameObject.transform.position = defender.RootBones.Bone_HUD.position;
            }

            // After base.Init, _target and target are the same actor, so the trigger name and the
            // animator come from one object.
            target.Animator.SetTrigger(_target.AniTriggerName.Strun);
        }
        public override void Apply()
        {
            base.Apply();

            // Only target death stops the tint here. The lifetime is handled by base.Apply, which
            // deactivates the object once it runs out.
            if (null == _target || !_target.IsLive())
            {
                return;
            }

            updateColor();
        }

        public void updateColor()
        {
            ColorChangeTime += Time.deltaTime;
            var percent = ColorChangeTime / ColorChangeMaxTime;
            var col = (Color.white - Color.gray) * JUtil.GetEaseCurveValue(eEaseCurveType.EaseInOutCubic, percent, 1f, 0f);


            Color target = new Color();
            if (colorUp)
            {
                target = Color.white - col;
                if (percent >= 1f)
                {
                    colorUp = false;
                    target = Color.gray;
                    ColorChangeTime = 0f;
                }
            }
            else if (!colorUp)
            {
                target = Color.gray + col;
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

        public override void EndBuff()
        {
            // The stop trigger comes first. The materials then return to white, since the pulse
            // may have left them gray.
            _target.Animator.SetTrigger(_target.AniTriggerName.StopSturn);

            foreach (var m in _target.ActorState.LstMatTarget)
            {
                var tempMat = m.material;
                tempMat.SetColor("_Color", Color.white);
                m.material = tempMat;
            }

            this.gameObject.SetActive(false);

            Destroy(this.gameObject);

        }
    }
}
