/*
 * Makes HoverImage blink by ramping its alpha up to 1 and back down to 0 every frame, at
 * FlashSpeed alpha units per second; with FlashSpeed 1 a full cycle takes about two seconds.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Zensator.DinoTower {
    public class DtGameInfoButton : MonoBehaviour {
        public enum eGameInfoButton {
            Skip = 0,
            NextTalk,

            Max
        }
        public Image HoverImage;
        private bool isFlash;
        public float FlashSpeed = 1f;


        public void Update() {
            updateHoverImage();
        }

        /// <summary>
        /// Color is a struct, so the changed copy has to be written back. The alpha may pass 1 or 0
        /// by one frame's step before the next frame clamps it and reverses direction.
        /// </summary>
        private void updateHoverImage() {
            var temp = new Color(HoverImage.color.r, HoverImage.color.g, HoverImage.color.b, HoverImage.color.a);

            if (isFlash) {
                if (temp.a >= 1f) {
                    temp.a = 1;
                    isFlash = false;
                } else {
                    temp.a += Time.deltaTime * FlashSpeed;
                }
            } else {
                if (temp.a <= 0f) {
                    temp.a = 0;
                    isFlash = true;
                } else {
                    temp.a -= Time.deltaTime * FlashSpeed;
                }
            }
            HoverImage.color = temp;
        }
    }
}
