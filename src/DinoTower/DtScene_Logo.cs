/*
 * Logo scene that records itself as Instance on Awake and shows the logo window when enabled. When
 * disabled it hides the window again, first checking that the window manager and window exist.
 */
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtScene_Logo : JScene
    {
        public static DtScene_Logo Instance;

        public void Awake()
        {
            Instance = this;
        }

        public override void OnEnable()
        {
            base.OnEnable();

            JSingleton<DtWindowManager>.Instance.Logo.gameObject.SetActive(true);
        }

        public override void OnDisable()
        {
            base.OnDisable();

            DtWindow_Logo window = JSingleton<DtWindowManager>.Instance?.Logo;

            if (null != window)
                window.gameObject.SetActive(false);
        }
    }
}
