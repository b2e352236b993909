/*
 * Extends the shared button with a second hover overlay. The overlay is found by name under the
 * button, shown while the pointer is over or pressing it, and hidden when the pointer leaves.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Zensator.DinoTower {
    public class DtButton_UI_StageSelect : DtButton_UI {
        protected string Name_HoverImage2 = "Img_Hover2";
        public Image HoverImage2;

        public override void Awake() {
            base.Awake();

            // Stops at the first child with that name; if none exists, HoverImage2 stays null and
            // every later use of it is skipped.
            var targs = (TargetButton).gameObject.GetComponentsInChildren<Transform>(true);
            foreach (var it in targs) {
                if (it.name == Name_HoverImage2) {
                    HoverImage2 = it.GetComponent<Image>();
                    break;
                }
            }

            HoverImage2?.gameObject.SetActive(false);
        }


        public override void OnEvent_PointerEnter() {
            base.OnEvent_PointerEnter();
            HoverImage2?.gameObject.SetActive(true);
        }
        public override void OnEvent_PointerDown() {
            base.OnEvent_PointerDown();
            HoverImage2?.gameObject.SetActive(true);
        }
        public override void OnEvent_PointerExit() {
            base.OnEvent_PointerExit();
            HoverImage2?.gameObject.SetActive(false);
        }
        /// <summary>
        /// Replaces the base release handling entirely: plays the stage-select sound and restores
        /// the normal image, but leaves HoverImage2 on until the pointer exits.
        /// </summary>
        public override void OnEvent_PointerUp() {
            JSoundManager.Instance.PlayEffectSync("Button_StageSelect");
            NormalImage.gameObject.SetActive(true);
            TargetButton.targetGraphic = NormalImage;
            PressImage.gameObject.SetActive(false);

            if (null != ButtonText) {
                ButtonText.color = TextNormalColor;
            }
        }
    }
}
