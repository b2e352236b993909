/*
 * Keeps a spawned effect alive while any of its child particle systems is still playing, then
 * destroys the effect's GameObject. Awake collects the systems, Update polls them each frame, and
 * LookAtInit can turn the effect to face a point just ahead of a given bone.
 */
namespace Zensator.DinoTower
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class DtBulletSubEffect : MonoBehaviour
    {
        public List<ParticleSystem> PsLst = new List<ParticleSystem>();

        public bool LookAt;

        public GameObject TargetBone;
        public Vector3 LookAtPos = Vector3.zero;

        private void Awake()
        {
            this.PsLst = this.GetComponentsInChildren<ParticleSystem>().ToList();
        }

        private void Update()
        {
            bool isEnd = true;

            // Null entries pass the filter but never clear isEnd, so a destroyed system counts as
            // finished. An empty list destroys the object on its first Update.
            foreach (var item in this.PsLst.Where(item => item == null || item != null && item.isPlaying))
            {
                if (item != null && item.isPlaying)
                {
                    isEnd = false;
                }
            }

            if (isEnd)
            {
                Destroy(this.gameObject);
            }
        }

        public void LookAtInit(GameObject targetBone)
        {
            this.TargetBone = targetBone;

            this.LookAtPos = this.TargetBone.transform.position + this.TargetBone.transform.forward;
            this.transform.LookAt(this.LookAtPos);
        }
    }
}
