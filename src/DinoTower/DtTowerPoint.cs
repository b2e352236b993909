/*
 * Scene singleton marker that hovers over a chosen target, spinning and bobbing. It starts hidden.
 * Init shows it, binds the target and reads the target's Y offset. Each Update then moves the root
 * to the target, spins the child PointTr about Y and bobs it up and down. Disabling the object
 * clears the target, which stops the updates.
 */
namespace Zensator.DinoTower
{
    using UnityEngine;

    public class DtTowerPoint : MonoBehaviour
    {
        public static DtTowerPoint Instance;
        public GameObject Target;

        public Transform PointTr;
        public float MaxHeight = 0.5f;
        public float RotSpeed = 150;
        public float MoveSpeed = 0.5f;
        public float LoopTime = 2;

        /// <summary>
        /// Extra height above a defender's HUD bone. It is set only when the target has a DtActor;
        /// otherwise it keeps its last value.
        /// </summary>
        public float OffsetY;

        private bool upMove = true;

        private void Awake()
        {
            DtTowerPoint.Instance = this;
            this.gameObject.SetActive(false);
            this.Target = null;

            // PointTr is the first child. Rotation and bobbing act on it, so the root can follow
            // the target on its own.
            this.PointTr = this.gameObject.transform.GetChild(0).transform;
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
            this.Target = null;
        }

        private void Update()
        {
            if (this.Target == null)
            {
                return;
            }

            this._updateRootPosition();
            this._updateRotation();
            this._updatePositionY();
        }

        public void Init(GameObject target)
        {
            this.gameObject.SetActive(true);

            this.Target = target;
            this.PointTr.localPosition = Vector3.zero;
            this.upMove = true;
            DtActor a = this.Target.GetComponent<DtActor>();
            if(null != a)
            {
                this.OffsetY = a.HudSetting.ActorPointerOffsetY;
            }

            this._updateRootPosition();
        }

        private void _updateRotation()
        {
            Vector3 eulerAngle = this.PointTr.eulerAngles;
            // The spin is RotSpeed degrees per second; at 150 and 60 fps that is 2.5 degrees per
            // frame.
            eulerAngle.y += Time.deltaTime * this.RotSpeed;
            this.PointTr.eulerAngles = eulerAngle;
        }
        // 구현문제로 수식을 사용하지 못 함.
        private void _updatePositionY()
        {
            Vector3 position = this.PointTr.localPosition;

            // Bobs between 0 and MaxHeight at MoveSpeed units per second, clamping and reversing
            // at each end. With the defaults of 0.5 and 0.5, each leg takes one second.
            if (this.upMove)
            {
                position.y += Time.deltaTime * this.MoveSpeed;
                if (position.y >= this.MaxHeight)
                {
                    position.y = this.MaxHeight;
                    this.upMove = false;
                }
            }
            else
            {
                position.y -= Time.deltaTime * this.MoveSpeed;
                if (position.y <= 0f)
                {
                    position.y = 0;
                    this.upMove = true;
                }
            }

            this.PointTr.localPosition = position;
        }

        private void _updateRootPosition()
        {
            // A DtDefender anywhere under the target puts the marker at that defender's HUD bone
            // plus OffsetY. Any other target uses its own position raised by a fixed 0.5.
            DtDefender defenderActor = Target.GetComponentInChildren<DtDefender>();

            if (null != defenderActor)
            {
                Vector3 tmp = defenderActor.RootBones.Bone_HUD.transform.position;
                tmp.y += OffsetY;
                this.transform.position = tmp;
            }
            else
            {
                Vector3 tmp = this.Target.transform.position;
                tmp.y += 0.5f;
                this.transform.position = tmp;
            }
        }
    }
}
