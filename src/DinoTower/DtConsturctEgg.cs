/*
 * Plays an egg model's animation at a random speed from 0.5 to 1.5, picked once on Start, so each
 * egg runs at its own pace.
 */
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtConsturctEgg : MonoBehaviour
    {
        public Animator Animator;
        public float AnimationSpeed;

        public void Start()
        {
            Animator = gameObject.GetComponentInChildren<Animator>();
            AnimationSpeed = Random.Range(0.5f, 1.5f);
            Animator.speed = AnimationSpeed;
        }
       
    }
}
