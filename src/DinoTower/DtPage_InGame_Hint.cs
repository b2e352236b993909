/*
 * Shows a hint over the paused in-game scene and types its text in over 1.5 seconds. IsProduction
 * stays true until the typing ends, which blocks closing. Closing hides the page and resumes the
 * scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
    public class DtPage_InGame_Hint : JWindow_base
    {
        public Text Text_Hint;
        public bool IsProduction;

        public override void OnEnable()
        {
            DtScene_InGame.Instance.Pause();
            // Sets DOTween's global time scale back to 1 so the typing tween runs at normal speed
            // whatever it was set to before.
            DOTween.timeScale = 1;
        }
        public override void OnDisable()
        {
            DtScene_InGame.Instance.Resume();
        }

        public void InitHint(string value)
        {
            IsProduction = true;
            Text_Hint.text = "";
            Text_Hint.DOText(value, 1.5f, true).OnComplete(() => { IsProduction = false; });
        }
        public void OnClick_CloseHint()
        {
            if (IsProduction)
                return;
            
            DOTween.Kill(this);
            this.gameObject.SetActive(false);
            DtScene_InGame.Instance.Resume();
        }
    }

}//end of namespace Zensator.DinoTower
