/*
 * Shows a defender's attack range as a scene singleton that follows the defender. Init sizes
 * everything from the attack range and starts phase one, in which the FullRange disc grows from
 * zero to full size. When the disc arrives, the outline and the circle appear and phase two
 * begins: the circle loops outward while it fades. Update drives both phases from _activeCircle
 * and does nothing while Defender is null, which Awake and OnDisable set.
 */
namespace Zensator.DinoTower
{
    using UnityEngine;

    public class DtTowerRangeUI : MonoBehaviour
    {
        public static DtTowerRangeUI Instance;

        public float FullRangeSetTime = 0.05f;

        public GameObject FullRange;
        public GameObject OutLine;
        public GameObject Circle;

        public DtActor Defender;

        public float RangeScale;

        /// <summary>
        /// False during the FullRange grow phase and true during the circle pulse phase.
        /// </summary>
        private bool _activeCircle = false;

        public float CircleSetTime;

        private float _fullRangeSetCurTime;
        private float _circleSetCurTime;

        private void Awake()
        {
            DtTowerRangeUI.Instance = this;

            this.Defender = null;
            // Children are looked up by name before they are hidden, because the next lines use
            // all three fields.
            this.setPrefabs();

            this.FullRange.SetActive(false);
            this.OutLine.SetActive(false);
            this.Circle.SetActive(false);

            // The object starts hidden; Init is the path here that activates it.
            this.gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            // Clearing Defender makes Update return early until the next Init.
            this.Defender = null;
            this._activeCircle = false;
            this.FullRange.transform.localScale = Vector3.zero;
        }

        private void Update()
        {
            if (this.Defender == null)
            {
                return;
            }

            this._updatePosition();
            this._updateCircleScale();
            this._updateFullRangeScale();
        }

        public void Init(DtDefender defender)
        {
            this.gameObject.SetActive(true);

            this.Defender = defender;
            // The attack range is used as a radius, so the scale is its diameter: a range of 3
            // gives a RangeScale of 6.
            this.RangeScale = defender.DataInfo.Defender.CombatData.AttackRange * 2f;
            this._activeCircle = false;

            this.FullRange.SetActive(true);
            this.OutLine.SetActive(false);
            this.Circle.SetActive(false);

            this.FullRange.transform.localScale = Vector3.zero;
            this.Circle.transform.localScale = Vector3.zero;
            this.OutLine.transform.localScale = new Vector3(this.RangeScale, this.RangeScale, this.RangeScale);

            this._fullRangeSetCurTime = 0f;
            this._circleSetCurTime = 0f;
        }

        public void setPrefabs()
        {
            // Stops as soon as all three fields are non-null. Until then, a child named FullRange,
            // OutLine or Circle replaces that field, even one already set in the inspector.
            Transform[] transforms = GetComponentsInChildren<Transform>();
            foreach (var item in transforms)
            {
                if (null != this.FullRange &&
                    null != this.Circle &&
                    null != this.OutLine)
                {
                    return;
                }

                if (item.name == "FullRange")
                {
                    this.FullRange = item.gameObject;
                }
                else if (item.name == "OutLine")
                {
                    OutLine = item.gameObject;
                }
                else if (item.name == "Circle")
                {
                    this.Circle = item.gameObject;
                }
            }

            return;
        }

        private void _updateFullRangeScale()
        {
            if (this._activeCircle)
            {
                return;
            }

            this._fullRangeSetCurTime += Time.deltaTime;
            // Progress is the elapsed time over FullRangeSetTime, clamped to 1. At the default of
            // 0.05 s, a frame of 0.02 s gives 0.4, and the third such frame reaches 1.
            float tmpCurVal = _fullRangeSetCurTime / FullRangeSetTime;

            if (tmpCurVal >= 1)
            {
                tmpCurVal = 1;
            }

            float newScale = JUtil.GetEaseCurveValue(eEaseCurveType.EaseInOutQuart, tmpCurVal, 1f, 0f) * RangeScale;


            this.FullRange.transform.localScale = new Vector3(newScale, newScale, newScale);

            // On arrival the disc snaps to full scale and the outline and circle show.
            // _activeCircle starts the circle phase from the next frame, because Update runs the
            // circle step before this one.
            if (tmpCurVal >= 1)
            {
                this.FullRange.transform.localScale = new Vector3(RangeScale, RangeScale, RangeScale);
                this.OutLine.gameObject.SetActive(true);
                this.Circle.SetActive(true);
                this.Circle.gameObject.transform.localScale = Vector3.zero;
                _activeCircle = true;
            }
        }

        private void _updateCircleScale()
        {
            if (this._activeCircle == false)
            {
                return;
            }

            SpriteRenderer circleRenderer = Circle.GetComponentInChildren<SpriteRenderer>();

            this._circleSetCurTime += Time.deltaTime;

            float tmpCurVal = _circleSetCurTime / CircleSetTime;

            // Progress past 1 wraps to 0 and restarts the timer, so the circle pulse repeats while
            // a defender is set.
            if (tmpCurVal > 1f)
            {
                tmpCurVal = 0f;
                this._circleSetCurTime = 0f;
            }

            float newScale = JUtil.GetEaseCurveValue(eEaseCurveType.EaseInOutSine, tmpCurVal, 1f, 0f) * RangeScale;

            Circle.transform.localScale = new Vector3(newScale, newScale, newScale);

            Color color = circleRenderer.color;
            // The alpha falls as the circle grows but never goes below 0.1. For example, progress
            // 0.95 gives 0.05, which is raised to 0.1.
            color.a = 1f - tmpCurVal;
            if (color.a < 0.1f)
            {
                color.a = 0.1f;
            }
            circleRenderer.color = color;
        }

        private void _updatePosition()
        {
            this.transform.position = this.Defender.transform.position;
        }
    }
}
