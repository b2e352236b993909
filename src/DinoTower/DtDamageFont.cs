/*
 * Builds a floating damage number from one sprite image per character, places it over a target
 * actor on the HUD canvas, and animates it away. Init creates one letter per character through
 * CreateLetter, which picks each sprite through CheckLetter. It then reparents and positions the
 * whole number and starts a half-second tween that destroys it when done. It reads the camera and
 * canvas from DtHudManager.Instance, so that manager must have run Awake first.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
    public class DtDamageFont : MonoBehaviour
    {
        /// <summary>
        /// Every letter created for this number, in text order.
        /// </summary>
        public List<DtUIFontLetter> Letters = new List<DtUIFontLetter>();
        public RectTransform MyRt;
        public CanvasGroup MyCanvasGroup;
        public GameObject ChildLetter;

        public void Init(Transform parent, DtActor target, string text)
        {
            for (int i = 0; i < text.Length; ++i)
            {
                char c = text[i];

                CreateLetter(this.transform, c.ToString());
            }

            this.MyRt.SetParent(parent);

            // The offset is added after WorldToScreenPoint, so it is in screen pixels, not world
            // units. The sum is then turned back into a world point on the game canvas plane.
            Vector3 posOffset = target.HudSetting.DamageFontOffset;

            Vector3 originPos;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(DtHudManager.Instance.GameCanvas.GetComponent<RectTransform>(),
                DtHudManager.Instance.MainCamera.WorldToScreenPoint(target.Position) + posOffset, DtHudManager.Instance.MainCamera, out originPos);

            MyRt.position = originPos;

            Sequence sequence = DOTween.Sequence();
            // Three tweens run together over 0.5 s: the number rises 60 anchored units from where
            // it is, fades to alpha 0 and shrinks to zero scale. OnComplete then destroys it.
            sequence.Join(MyRt.DOAnchorPos(new Vector2(0, 60), 0.5f).SetEase(Ease.InCirc).SetRelative())
            .Join(MyCanvasGroup.DOFade(0, 0.5f).SetEase(Ease.InOutCirc))
            .Join(MyRt.DOScale(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.InOutQuad))
            .OnComplete(() =>
            {
                Destroy(this.gameObject);
            });

        }

        public DtUIFontLetter CreateLetter(Transform parent, string letter)
        {
            DtUIFontLetter retVal = Instantiate(ChildLetter, parent).GetComponent<DtUIFontLetter>();

            this.Letters.Add(retVal);

            // Both images get the same sprite, so the shadow always matches the glyph it sits
            // under.
            Sprite letterSprite = CheckLetter(letter);
            retVal.Shadow.sprite = letterSprite;
            retVal.Letter.sprite = letterSprite;

            return retVal;
        }

        public Sprite CheckLetter(string letter)
        {
            // Maps '+', '-' and the digits 0 to 9 to a sprite path under the orange folder; for
            // example, "7" loads prefix plus "7". Any other character leaves the suffix empty and
            // loads the bare folder path.
            string prefix = "04. Sprite/NumberFont/01. Orange/";
            string suffixin = "";

            if (letter == "+")
            {
                suffixin = "+";
            }
            else if (letter == "-")
            {
                suffixin = "-";
            }
            else if (letter == "0")
            {
                suffixin = "0";
            }
            else if (letter == "1")
            {
                suffixin = "1";
            }
            else if (letter == "2")
            {
                suffixin = "2";
            }
            else if (letter == "3")
            {
                suffixin = "3";
            }
            else if (letter == "4")
            {
                suffixin = "4";
            }
            else if (letter == "5")
            {
                suffixin = "5";
            }
            else if (letter == "6")
            {
                suffixin = "6";
            }
            else if (letter == "7")
            {
                suffixin = "7";
            }
            else if (letter == "8")
            {
                suffixin = "8";
            }
            else if (letter == "9")
            {
                suffixin = "9";
            }

            return Resources.Load<Sprite>(prefix + suffixin);
        }
    }
}
