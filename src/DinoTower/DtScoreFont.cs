/*
 * Shows a floating score popup built from one sprite per character over a target actor, then
 * animates it away. Init plays a reward sound and creates one letter per character through
 * CreateLetter and CheckLetter. It then reparents and positions the popup from the target's screen
 * position and starts a 1.5-second tween that destroys the popup at the end. The camera and canvas
 * come from DtHudManager.Instance, which must already exist.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
    public class DtScoreFont : MonoBehaviour
    {
        public List<DtUIFontLetter> Letters = new List<DtUIFontLetter>();
        public RectTransform MyRt;
        public CanvasGroup MyCanvasGroup;
        public GameObject ChildLetter;

        public void Init(Transform parent, DtActor target, string text)
        {
            JSoundManager.Instance.PlayEffectSync("Effect_AnswerReward", 1f);

            for (int i = 0; i < text.Length; ++i)
            {
                CreateLetter(this.transform, text[i].ToString());
            }

            this.MyRt.SetParent(parent);

            // Reuses the target's damage-font offset. It is in screen pixels, because it is added
            // after WorldToScreenPoint.
            Vector3 posOffset = target.HudSetting.DamageFontOffset;

            Vector3 originPos;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(DtHudManager.Instance.GameCanvas.GetComponent<RectTransform>(),
                DtHudManager.Instance.MainCamera.WorldToScreenPoint(target.Position) + posOffset, DtHudManager.Instance.MainCamera, out originPos);

            MyRt.position = originPos;

            Sequence sequence = DOTween.Sequence();
            // Over 1.5 s the popup rises 100 anchored units from its start, fades to alpha 0 and
            // shrinks to zero scale, all at once; then it is destroyed.
            sequence.Join(MyRt.DOAnchorPos(new Vector2(0, 100), 1.5f).SetEase(Ease.InCirc).SetRelative())
            .Join(MyCanvasGroup.DOFade(0, 1.5f).SetEase(Ease.InOutCirc))
            .Join(MyRt.DOScale(new Vector3(0, 0, 0), 1.5f).SetEase(Ease.InOutQuad))
                .OnComplete(() =>
                {
                    Destroy(this.gameObject);
                });


        }

        public DtUIFontLetter CreateLetter(Transform parent, string letter)
        {
            DtUIFontLetter retVal = Instantiate(ChildLetter, parent).GetComponent<DtUIFontLetter>();

            this.Letters.Add(retVal);

            // The shadow and face images share the sprite that CheckLetter picks.
            Sprite letterSprite = CheckLetter(letter);
            retVal.Shadow.sprite = letterSprite;
            retVal.Letter.sprite = letterSprite;

            return retVal;
        }

        public Sprite CheckLetter(string letter)
        {
            // Same mapping as the damage font but under the yellow folder. '+', '-' and 0 to 9
            // each pick their own sprite; for example, "+" loads prefix plus "+". Any other
            // character loads the bare folder path.
            string prefix = "04. Sprite/NumberFont/02. Yellow/";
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
