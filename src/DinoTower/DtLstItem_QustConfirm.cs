/*
 * Shows one page of a wrong-answer notebook. The front page displays a question with its choices,
 * explanation and highlighted correct answer, while the back page is a blank, dimmed copy offset
 * behind it. Init_Page sets the page side and counters, and TextSetting rebuilds all text from
 * IsBackPage and Data. ChangeFrontPage and ChangeBackPage animate a flip in two halves: fade and
 * move halfway, reparent under the window manager's front or back root and rebuild the text, then
 * finish the fade and the move, after which IsProduction is cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Zensator.DinoTower {
    public class DtLstItem_QustConfirm : JListItem_base {
        protected Vector2 FrontPos = Vector2.zero;
        /// <summary>
        /// The back page sits this far right and up from the front position, at (70, 35) when the
        /// front is at the default origin.
        /// </summary>
        protected Vector2 BackDeltaPos = new Vector2(70, 35);

        public CanvasGroup MyCanvasGroup;
        public Text Text_Title;
        public Text Text_NoteIndex;

        public Text Text_QuestType;
        public Text Text_Quest;
        public Text Text_Solution;

        public Text Answer_4Pick_1;
        public Text Answer_4Pick_2;
        public Text Answer_4Pick_3;
        public Text Answer_4Pick_4;

        public Text Answer_OX_1;
        public Text Answer_OX_2;

        public Text Text_Collect;

        public GameObject Root_4Pick;
        public GameObject Root_OX;

        public RectTransform MyRT;

        public bool IsProduction = false;
        public bool IsBackPage = false;
        protected int MaxIndex = 0;

        public int NoteIndex;
        public DtDataInfo_QuestTable Data;

        /// <summary>
        /// For the back page the passed data is ignored, NoteIndex is reset to 0 and Data ends up
        /// null.
        /// </summary>
        public void Init_Page(bool isForntPage, int maxQuestIndex, int noteIndex, DtDataInfo_QuestTable data) {
            if (isForntPage) {
                IsBackPage = false;
                MaxIndex = maxQuestIndex;
                NoteIndex = noteIndex;
                MyRT.anchoredPosition = FrontPos;

                Data = data;
                TextSetting();
            } else {
                IsBackPage = true;
                MaxIndex = maxQuestIndex;
                NoteIndex = 0;
                MyRT.anchoredPosition = FrontPos + BackDeltaPos;

                TextSetting();
            }
        }
        /// <summary>
        /// The front branch reads Data without a null check, so Data must be set before this runs
        /// with IsBackPage false.
        /// </summary>
        public void TextSetting() {
            if (IsBackPage) {
                Root_4Pick.SetActive(false);
                Root_OX.SetActive(false);

                Data = null;

                Text_Title.text = "오답 노트";
                // The back page always shows 0 as its number, for example "0 / 5".
                Text_NoteIndex.text = 0.ToString() + " / " + MaxIndex.ToString();

                Text_Quest.text = "";
                Text_Solution.text = "";
                Text_QuestType.text = "[문제]";
                Answer_4Pick_1.text = "";
                Answer_4Pick_2.text = "";
                Answer_4Pick_3.text = "";
                Answer_4Pick_4.text = "";
                Text_Collect.text = "정답 : ";

                // Dims the back page to 30% opacity; the flip tweens end on the same values, 0.3
                // for the back and 1 for the front.
                MyCanvasGroup.alpha = 0.3f;
            } else {
                MyCanvasGroup.alpha = 1f;

                // NoteIndex is zero-based and shown one-based: NoteIndex 2 with MaxIndex 5 shows
                // "3 / 5".
                Text_Title.text = "오답 노트" + (NoteIndex + 1).ToString();
                Text_NoteIndex.text = (NoteIndex + 1).ToString() + " / " + MaxIndex.ToString();

                Text_Quest.text = Data.Description;
                Text_Solution.text = Data.Explanation;

                Color enableBtColor = new Color(0.93333334f, 0.75686276f, 0.972549f, 1.0f);

                if (Data.QuestType == eQuestType.Pick4) {
                    Root_4Pick.SetActive(true);
                    Root_OX.SetActive(false);
                    Text_QuestType.text = "[문제] <color=red>4지 선다형</color>";
                    Answer_4Pick_1.text = Data.GetEx(0);
                    Answer_4Pick_2.text = Data.GetEx(1);
                    Answer_4Pick_3.text = Data.GetEx(2);
                    Answer_4Pick_4.text = Data.GetEx(3);

                    (Answer_4Pick_1.GetComponentInParent<Image>()).color = Color.white;
                    (Answer_4Pick_2.GetComponentInParent<Image>()).color = Color.white;
                    (Answer_4Pick_3.GetComponentInParent<Image>()).color = Color.white;
                    (Answer_4Pick_4.GetComponentInParent<Image>()).color = Color.white;

                    // Choice backgrounds are first reset to white so that a reused page drops an
                    // earlier highlight; GetComponentInParent reaches the nearest Image above the
                    // text. The first choice whose shown text equals Data.Answer is highlighted,
                    // and the last choice gets the highlight whenever none of the earlier three
                    // matches, without a comparison of its own.
                    if (Answer_4Pick_1.text == Data.Answer) {
                        (Answer_4Pick_1.GetComponentInParent<Image>()).color = enableBtColor;
                    } else if (Answer_4Pick_2.text == Data.Answer) {
                        (Answer_4Pick_2.GetComponentInParent<Image>()).color = enableBtColor;
                    } else if (Answer_4Pick_3.text == Data.Answer) {
                        (Answer_4Pick_3.GetComponentInParent<Image>()).color = enableBtColor;
                    } else {
                        (Answer_4Pick_4.GetComponentInParent<Image>()).color = enableBtColor;
                    }

                } else {
                    // Every quest type other than Pick4 is shown with the OX layout and two
                    // choices.
                    Root_4Pick.SetActive(false);
                    Root_OX.SetActive(true);
                    Text_QuestType.text = "[문제] <color=red>OX 퀴즈</color>";
                    Answer_OX_1.text = Data.GetEx(0);
                    Answer_OX_2.text = Data.GetEx(1);

                    (Answer_OX_1.GetComponentInParent<Image>()).color = Color.white;
                    (Answer_OX_2.GetComponentInParent<Image>()).color = Color.white;

                    // As with four choices, the second answer is highlighted whenever the first
                    // one doesn't equal Data.Answer.
                    if (Answer_OX_1.text == Data.Answer) {
                        (Answer_OX_1.GetComponentInParent<Image>()).color = enableBtColor;
                    } else {
                        (Answer_OX_2.GetComponentInParent<Image>()).color = enableBtColor;
                    }

                }


            }
        }
        /// <summary>
        /// Keeps the current Data, so it must already hold the question to show; ChangeBackPage and
        /// the back-page setup both set it to null. Each half lasts 0.15 s, and the midpoint is
        /// half of FrontPos plus BackDeltaPos, (35, 17.5) by default.
        /// </summary>
        public void ChangeFrontPage() {
            float halfTime = 0.15f;

            Sequence tween = DOTween.Sequence();
            tween.Join(MyCanvasGroup.DOFade(0.65f, halfTime))
                 .Join(MyRT.DOAnchorPos((FrontPos + BackDeltaPos) / 2, halfTime));
            tween.OnComplete(() => {
                // Reparenting and the text rebuild happen at the midpoint, at 0.65 alpha, before
                // the second half moves the page to FrontPos in its new container.
                MyRT.SetParent((JSingleton<DtWindowManager>.Instance.QuestConfirm.Root_FrontPage).GetComponent<RectTransform>());
                IsBackPage = false;
                TextSetting();

                Sequence tween2 = DOTween.Sequence();
                tween2.Join(MyCanvasGroup.DOFade(1f, halfTime))
                     .Join(MyRT.DOAnchorPos(FrontPos, halfTime));
                // The 0.1 s delay holds the second half before it starts, so IsProduction clears
                // about 0.4 s after the call.
                tween2.OnComplete(() => { IsProduction = false; }).SetDelay(0.1f);
            });
        }
        public void ChangeBackPage() {
            float halfTime = 0.15f;
            Vector2 dst = FrontPos + BackDeltaPos;

            Sequence tween = DOTween.Sequence();
            tween.Join(MyCanvasGroup.DOFade(0.65f, halfTime))
                 .Join(MyRT.DOAnchorPos(dst / 2, halfTime));
            tween.OnComplete(() => {
                MyRT.SetParent((JSingleton<DtWindowManager>.Instance.QuestConfirm.Root_BackPage).GetComponent<RectTransform>());
                // Data is cleared before TextSetting, which does the same in its back-page branch.
                Data = null;
                IsBackPage = true;
                TextSetting();

                Sequence tween2 = DOTween.Sequence();
                tween2.Join(MyCanvasGroup.DOFade(0.3f, halfTime))
                     .Join(MyRT.DOAnchorPos(dst, halfTime));
                tween2.OnComplete(() => { IsProduction = false; }).SetDelay(0.1f);
            });
        }
    }
}
