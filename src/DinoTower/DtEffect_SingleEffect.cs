/*
 * Destroys a one-shot particle effect once it has finished. Awake gathers every ParticleSystem
 * beneath the object, including inactive ones. Each frame, Update destroys the whole GameObject as
 * soon as none of the gathered systems is still playing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtEffect_SingleEffect : MonoBehaviour
    {
        public List<ParticleSystem> PsLst = new List<ParticleSystem>();

        void Awake()
        {
            PsLst = GetComponentsInChildren<ParticleSystem>(true).ToList();
        }

        // Update is called once per frame
        void Update()
        {
            // Stays true unless a live system is playing. Null entries are skipped, and an empty
            // list leaves it true, so the object is destroyed on its first Update.
            bool isStop = true;
            foreach(var ps in PsLst)
            {
                if(ps == null)
                {
                    continue;
                }

                if(ps != null)
                {
                    if(ps.isPlaying == false)
                    {
                        continue;
                    }
                }

                if(ps != null && ps.isPlaying == true)
                {
                    isStop = false;
                }
            }

            if(isStop == true)
            {
                Destroy(gameObject);
            }
        }
    }
}
