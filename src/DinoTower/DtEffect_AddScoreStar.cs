/*
 * Moves a score star effect toward a point derived from a UI screen position and destroys it when
 * the move finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
    public class DtEffect_AddScoreStar : MonoBehaviour
    {
        public Vector3 TargetPos;
        public float MoveSpeed = 15;
        public float MoveTime;

        public void Init(Vector3 targetUIpos)
        {
            Vector3 targetPos = new Vector3();

            // Turns the screen position into a world point on the main UI canvas rect, using
            // DtRoot's main camera. Update moves toward whatever TargetPos holds.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(JSingleton<DtWindowManager>.Instance.CanvasUI.RtMain,
                targetUIpos, DtRoot.Instance.Setting.MainCamera, out targetPos);
            TargetPos = targetPos;
        }

        public void Update()
        {
            // Each frame starts a new 0.5-second DOMove to TargetPos, and each of these moves has
            // its own OnComplete that destroys the object.
            this.transform.DOMove(this.TargetPos, 0.5f).onComplete += delegate
            {
                Destroy(this.gameObject);
            };
        }
    }
}
