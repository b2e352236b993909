/*
 * Draws an actor's health bar on the HUD canvas and keeps it over the actor until the actor dies.
 * DtHudManager instantiates the bar and calls Init, which records the target, max HP and full
 * width and places the bar. After that, Update follows the target each frame, refreshes the HP
 * text and eases the smooth bar toward the direct bar. SetHp resizes the direct bar to the current
 * HP ratio.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
    public class DtHealthBar : MonoBehaviour
    {
        public GameObject PosRoot;
        public Image Bar_Direct;
        public Image Bar_Smooth;
        public Text HpText;

        public DtActor TargetGo;
        public Vector2 OriginalSize = new Vector2(50, 5);
        public Vector3 OffsetPos = Vector3.zero;
        public RectTransform Rt;
        public int MaxHp;

        private void Awake()
        {
            // Rt is PosRoot's RectTransform. Init reparents and positions Rt, so Awake must have
            // run before Init.
            this.Rt = this.PosRoot.GetComponent<RectTransform>();
        }

        public void Update()
        {
            // A missing or dead target first removes this bar from DtHudManager's list and then
            // destroys it, so the list drops the bar before the bar goes.
            if (this.TargetGo == null || (this.TargetGo != null && this.TargetGo.IsLive() == false))
            {
                DtHudManager.Instance.Lst_HealthBar.Remove(this);

                Destroy(this.gameObject);

                return;
            }
            if(TargetGo != null)
            {

            updatePosition();

            HpText.text = TargetGo.Hp.ToString();
            updateSmoothHpBar();
            }
        }

        public void Init(DtActor target, RectTransform parent)
        {
            this.OffsetPos = target.HudSetting.HealthBarOffset;
            this.TargetGo = target;

            this.Rt.SetParent(parent.transform);

            this.HpText.text = TargetGo.Hp.ToString();

            this.MaxHp = (int)TargetGo.MaxHp;

            // Registering the bar on the target's HudSetting lets code that holds the actor reach
            // its bar.
            target.HudSetting.HealthBar = this;
            // The full width that SetHp uses comes from this object's RectTransform at Init, which
            // overrides the 50 by 5 default.
            this.OriginalSize = base.gameObject.GetComponent<RectTransform>().sizeDelta;

            Vector3 originPos;

            // As in updatePosition, the offset is added after projection, in screen space.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(
                DtHudManager.Instance.GameCanvas.GetComponent<RectTransform>(),
                DtHudManager.Instance.MainCamera.WorldToScreenPoint(this.TargetGo.Position) + this.OffsetPos,
                DtHudManager.Instance.MainCamera,
                out originPos);

            this.Rt.position = originPos;
        }

        private void updatePosition()
        {
            // The offset is read again every frame, so changes to HudSetting.HealthBarOffset take
            // effect at once.
            this.OffsetPos = TargetGo.HudSetting.HealthBarOffset;

            Vector3 originPos;

            RectTransformUtility.ScreenPointToWorldPointInRectangle(
                DtHudManager.Instance.GameCanvas.GetComponent<RectTransform>(),
                DtHudManager.Instance.MainCamera.WorldToScreenPoint(this.TargetGo.Position) + this.OffsetPos,
                DtHudManager.Instance.MainCamera,
                out originPos);

            this.Rt.position = originPos;
        }

        public void SetHp()
        {
            RectTransform barRt = Bar_Direct.GetComponent<RectTransform>();
            Vector2 size = barRt.rect.size;

            // The width is the HP ratio times the full width. Only x changes; the height keeps the
            // bar's current rect height.
            size.x = (TargetGo.Hp / MaxHp) * OriginalSize.x;
            barRt.sizeDelta = size;
        }

        void updateSmoothHpBar()
        {
            RectTransform barDirectRt = Bar_Direct.GetComponent<RectTransform>();
            RectTransform barSmoothRt = Bar_Smooth.GetComponent<RectTransform>();

            // Closes a fraction of deltaTime times 0.1 of the gap between the two bars each frame.
            // For example, a gap of 20 at deltaTime 0.02 shrinks the smooth bar by 0.04. If the
            // smooth bar is shorter than the direct bar, the gap is negative and the smooth bar
            // grows instead.
            float sz = (barSmoothRt.sizeDelta.x - barDirectRt.sizeDelta.x) * (Time.deltaTime * 0.1f/*speed*/);
            barSmoothRt.sizeDelta = barSmoothRt.sizeDelta - new Vector2(sz, 0);
        }
    }
}
