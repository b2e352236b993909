/*
 * Extends the image-swap button with a second pair of normal and pressed images that follow the
 * first pair. Every override calls the base first, then sets the second pair to match the state
 * the base just set. The second pair is optional: every access to it is null-guarded, so a button
 * without those children behaves like the base class.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
    //  메인로비는 NormalImage 과 PressImage 2개씩 가지고 있음.
    //  따라서 본 스크립트는 DtButton_UI를 상속받고(부모는 NormalImage, PressImage, HoverImage 가짐)
    //  Normal2Image, Press2Image를 더 추가한 NormalImage2, PressImage2 가진다.
    public class DtButton_UI_LobbyMain : DtButton_UI
    {
        public Image NormalImage2;
        public Image PressImage2;

        protected string Name_NormalImage2 = "Img_Normal2";
        protected string Name_PressImage2 = "Img_Press2";

        public override void Awake()
        {
            base.Awake();
            // The base search only matched its four names, so a second pass over the same children
            // collects the extra pair. It must run after base.Awake, which assigns TargetButton.
            Transform[] childrenArray = TargetButton.gameObject.GetComponentsInChildren<Transform>(true);
            foreach (Transform child in childrenArray)
            {
                if (child.name == Name_NormalImage2)
                {
                    NormalImage2 = child.GetComponent<Image>();
                }
                else if (child.name == Name_PressImage2)
                {
                    PressImage2 = child.GetComponent<Image>();
                }
            }

            // Starts in the normal state to match what base.Awake set for the first pair.
            NormalImage2?.gameObject.SetActive(true);
            PressImage2?.gameObject.SetActive(false);
        }
        public override void OnEvent_PointerEnter()
        {
            base.OnEvent_PointerEnter();

            NormalImage2?.gameObject.SetActive(true);
            PressImage2?.gameObject.SetActive(false);
        }

        public override void OnEvent_PointerDown()
        {
            base.OnEvent_PointerDown();
            // While pressed, the second pair mirrors the base: the normal image is hidden and the
            // press image is shown.
            NormalImage2?.gameObject.SetActive(false);
            PressImage2?.gameObject.SetActive(true);
        }

        public override void OnEvent_PointerExit()
        {
            base.OnEvent_PointerExit();

            NormalImage2?.gameObject.SetActive(true);
            PressImage2?.gameObject.SetActive(false);
        }

        public override void OnEvent_PointerUp()
        {
            base.OnEvent_PointerUp();

            // Releasing returns the second pair to normal, matching base.OnEvent_PointerUp.
            NormalImage2?.gameObject.SetActive(true);
            PressImage2?.gameObject.SetActive(false);
        }

    }
}
