/*
 * Runs the in-game quiz panel. It loads the current stage's valid questions and draws them in
 * random order without repeats until the pool is used up. It fills up to four answer buttons and
 * scores each submitted answer against stage counters. Initialize collects the buttons, picks the
 * first quest and plays the distribute animation. An answer click updates scores and shakes the
 * button; when the shake ends, setNextQuest picks the next quest and plays the bring animation for
 * the outgoing layout, which then starts the distribute animation for the new quest. Both
 * animations are coroutines stepping through stage flags held in Production.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Zensator.DinoTower
{
    /// <summary>
    /// Initialize must run before any click handler, since those handlers read InGame, UI.Answers
    /// and Data.CurrentQuest.
    /// </summary>
    public class DtPage_InGame_Quest: MonoBehaviour
    {
        /// <summary>
        /// Owning in-game window, assigned in Initialize; click handlers use it for the
        /// wrong-answer warning image and the hint popup, so it is null until Initialize runs.
        /// </summary>
        protected DtWindow_InGame InGame;

        /// <summary>
        /// Quiz state for the current stage: the filtered question pool, the quest on screen, and
        /// the draw history used to avoid repeats.
        /// </summary>
        [System.Serializable] public class NData
        {
            /// <summary>
            /// Quest currently shown; every animation and the answer check read its QuestType,
            /// options and text, and setCurrentQuest sets it to null when it gives up drawing.
            /// </summary>
            public DtDataInfo_QuestTable CurrentQuest = null;
            /// <summary>
            /// Pool for the current stage, replaced wholesale in setStageQuestTable; invalid
            /// entries are removed, so positions in PastQuestIndexs refer to this filtered list.
            /// </summary>
            public List<DtDataInfo_QuestTable> QuestTable = new List<DtDataInfo_QuestTable>();
            /// <summary>
            /// Positions in QuestTable already drawn in the current cycle; when its count reaches
            /// the pool size it is emptied and a new cycle begins. Example: pool of 3 with history
            /// [2, 0, 1] is cleared before the next draw.
            /// </summary>
            public List<int> PastQuestIndexs = new List<int>();

            /// <summary>
            /// Type of the quest that was on screen before the latest draw, recorded by
            /// setCurrentQuest; setNextQuest passes it to Production_BringQuest so the outgoing
            /// two- or four-button layout is the one animated away. Max is only the starting value.
            /// </summary>
            public eQuestType PrevQuestType = eQuestType.Max;
        }

        /// <summary>
        /// Scene references for the question text area and the answer buttons; Answers is filled by
        /// Initialize from the child buttons.
        /// </summary>
        [System.Serializable] public class NUI
        {
            public Text Text_question = null;
            public RectTransform QuestionAreaRt = null;

            /// <summary>
            /// Four slots; Initialize puts each child button at the slot given by its Data.Index,
            /// so those indexes must be 0 to 3. OX quests use slots 0 and 1, multiple-choice quests
            /// use all four.
            /// </summary>
            public DtButton_UI_QuestAnswer[] Answers = new DtButton_UI_QuestAnswer[4];
        }

        /// <summary>
        /// Stage flags that drive the two animation coroutines, serialized so their progress can be
        /// watched in the inspector.
        /// </summary>
        [System.Serializable]
        public class NProduction
        {
            /// <summary>
            /// True while an answer is being judged or a distribute animation runs; set by
            /// OnClick_SubmitAnwser and Production_DistributeQuest, and cleared only when the
            /// distribute animation finishes.
            /// </summary>
            public bool IsProduction = false;

            //======
            public bool Bring_Step1 = false;
            public bool Bring_Step2 = false;
            public bool Bring_Step3 = false;
            public bool Bring_Step4 = false;
            public bool Bring_Step5 = false;

            /// <summary>
            /// Each stage uses a pair: Bring_StepN stays true while the stage is in progress and
            /// holds its coroutine loop, and Bring_StepN_Excute turns true once the stage's work is
            /// launched, so the loop, which runs every frame, starts it only once. A tween's
            /// OnComplete clears Bring_StepN to release the next stage.
            /// </summary>
            public bool Bring_Step1_Excute = false;
            public bool Bring_Step2_Excute = false;
            public bool Bring_Step3_Excute = false;
            public bool Bring_Step4_Excute = false;
            public bool Bring_Step5_Excute = false;

            /// <summary>
            /// Arms all five bring stages and marks none as launched; it has to run before the
            /// coroutine's first loop, or loops whose flags are false would be skipped at once.
            /// </summary>
            public void Init_BringCheck()
            {
                Bring_Step1 = true;
                Bring_Step2 = true;
                Bring_Step3 = true;
                Bring_Step4 = true;
                Bring_Step5 = true;

                Bring_Step1_Excute = false;
                Bring_Step2_Excute = false;
                Bring_Step3_Excute = false;
                Bring_Step4_Excute = false;
                Bring_Step5_Excute = false;
            }
            //======

            //=======
            public bool Distribution_Step1 = false;
            public bool Distribution_Step2 = false;
            public bool Distribution_Step3 = false;
            public bool Distribution_Step4 = false;
            public bool Distribution_Step5 = false;
            public bool Distribution_Step6 = false;

            /// <summary>
            /// Same pairing as the bring flags: Distribution_StepN keeps the stage's loop running
            /// and Distribution_StepN_Excute stops its work from being launched again on later
            /// frames.
            /// </summary>
            public bool Distribution_Step1_Excute = false;
            public bool Distribution_Step2_Excute = false;
            public bool Distribution_Step3_Excute = false;
            public bool Distribution_Step4_Excute = false;
            public bool Distribution_Step5_Excute = false;
            public bool Distribution_Step6_Excute = false;

            /// <summary>
            /// Size the question area grows to in distribute stage 2; setFirstInitProduction and
            /// bring stage 5 shrink it back to zero.
            /// </summary>
            public Vector2 QuestionAreaSize = new Vector2(945, 190);
            /// <summary>
            /// Arms all six distribute stages; called at the top of Production_DistributeQuest so
            /// each new quest replays the whole sequence.
            /// </summary>
            public void Init_DistributionCheck()
            {
                Distribution_Step1 = true;
                Distribution_Step2 = true;
                Distribution_Step3 = true;
                Distribution_Step4 = true;
                Distribution_Step5 = true;
                Distribution_Step6 = true;

                Distribution_Step1_Excute = false;
                Distribution_Step2_Excute = false;
                Distribution_Step3_Excute = false;
                Distribution_Step4_Excute = false;
                Distribution_Step5_Excute = false;
                Distribution_Step6_Excute = false;
            }
            //=======
        }

        /// <summary>
        /// Created with the component; their contents come from the inspector or from Initialize.
        /// </summary>
        public NData Data = new NData();
        public NUI UI = new NUI();
        public NProduction Production = new NProduction();

        /// <summary>
        /// Entry point called with the owning window. The order matters: setCurrentQuest needs the
        /// loaded pool, and setFirstInitProduction needs CurrentQuest and the filled Answers array.
        /// </summary>
        public void Initialize(DtWindow_InGame ingame)
        {
            InGame = ingame;
            UI.Text_question.text = "";

            // Passing true includes inactive children, so buttons hidden for an OX layout are
            // still registered; a later button with the same Data.Index overwrites an earlier one.
            foreach (DtButton_UI_QuestAnswer btn in gameObject.GetComponentsInChildren<DtButton_UI_QuestAnswer>(true))
            {
                UI.Answers[btn.Data.Index] = btn;
                btn.Initialize();
            }

            setStageQuestTable();
            setCurrentQuest();

            setFirstInitProduction();
        }

        /// <summary>
        /// Loads the pool for DtDataCenter.CurrentStage's StageIndex, drops entries flagged
        /// invalid, then logs the stage index, level index and question count.
        /// </summary>
        private void setStageQuestTable()
        {
            Data.QuestTable.Clear();

            // The returned list replaces the one just cleared, and RemoveAll below then removes
            // entries from that returned list in place.
            Data.QuestTable = DtDataInfoManager.FindQusetable(DtDataCenter.CurrentStage.StageIndex);
            Data.QuestTable.RemoveAll(c => c.QuestDataValidity == false);

            DtLogger.Write_NOTICE($"문제데이터 설정 - [{DtDataCenter.CurrentStage.StageIndex}][{DtDataCenter.CurrentStage.StageLevelIndex} - [총 {Data.QuestTable.Count}문제]]");
        }
        /// <summary>
        /// Draws a random position in QuestTable that is not in PastQuestIndexs, records it and
        /// makes that entry CurrentQuest, saving the previous quest's type in PrevQuestType first.
        /// </summary>
        public void setCurrentQuest()
        {
            int MaxQuest = Data.QuestTable.Count;
            // Resets the history once every position has been used, so the next cycle can repeat
            // quests. With an empty pool both counts are 0 and the empty history is cleared.
            if (MaxQuest == Data.PastQuestIndexs.Count)
                Data.PastQuestIndexs.Clear();

            int RandomIndex;
            int LoopKey = 0;
            // Redraws while the index is already in the history. Example: a pool of 5 with history
            // [0, 2, 4] keeps drawing until it gets 1 or 3. LoopKey counts draws to cap the
            // search.
            do
            {
                RandomIndex = JUtil.RandomRange(0, MaxQuest);
                LoopKey += 1;
            }
            while (Data.PastQuestIndexs.Contains(RandomIndex) && LoopKey <= 1000);

            // LoopKey passes 1000 only after 1001 draws; then CurrentQuest becomes null and
            // nothing is added to the history.
            if (LoopKey > 1000)
            {
                Data.CurrentQuest = null;
                return;
            }
            else
            {
                // Has to be read before CurrentQuest is replaced below, because setNextQuest uses
                // it to animate away the old layout.
                Data.PrevQuestType = Data.CurrentQuest.QuestType;

                // An empty pool leaves CurrentQuest as it was and adds nothing to the history.
                if (Data.QuestTable.Count == 0)
                    return;

                Data.CurrentQuest = Data.QuestTable[RandomIndex];
                Data.PastQuestIndexs.Add(RandomIndex);
            }
        }

        /// <summary>
        /// First-round setup: locks the quest buttons, collapses the question area, fills the
        /// buttons for the first quest and starts the distribute animation, which unlocks the
        /// buttons when it ends.
        /// </summary>
        private void setFirstInitProduction()
        {
            DtLogger.Write_NOTICE($"초기 문제 연출 시작.");

            // The lock overlay stays on through the whole distribute sequence;
            // Production_DistributeQuest turns it off as its last step.
            JSingleton<DtWindowManager>.Instance.WindowImage.Lock_QuestButtons.gameObject.SetActive(true);

            // Zero size is the starting point for distribute stage 2, which grows the area to
            // QuestionAreaSize before typing the text.
            UI.QuestionAreaRt.sizeDelta = Vector2.zero;
            UI.Text_question.text = "";

            // Only OX and MultipleChoice fill buttons; each button asks the quest for the option
            // at its own Data.Index.
            switch (Data.CurrentQuest.QuestType)
            {
                case eQuestType.OX:
                    {
                        UI.Answers[0].SetButton(Data.CurrentQuest.GetEx(UI.Answers[0].Data.Index), Data.CurrentQuest.QuestType);
                        UI.Answers[1].SetButton(Data.CurrentQuest.GetEx(UI.Answers[1].Data.Index), Data.CurrentQuest.QuestType);
                    }
                    break;
                case eQuestType.MultipleChoice:
                    {
                        UI.Answers[0].SetButton(Data.CurrentQuest.GetEx(UI.Answers[0].Data.Index), Data.CurrentQuest.QuestType);
                        UI.Answers[1].SetButton(Data.CurrentQuest.GetEx(UI.Answers[1].Data.Index), Data.CurrentQuest.QuestType);
                        UI.Answers[2].SetButton(Data.CurrentQuest.GetEx(UI.Answers[2].Data.Index), Data.CurrentQuest.QuestType);
                        UI.Answers[3].SetButton(Data.CurrentQuest.GetEx(UI.Answers[3].Data.Index), Data.CurrentQuest.QuestType);
                    }
                    break;
            }

            // The coroutine runs over later frames, so Initialize returns before the animation
            // finishes.
            StartCoroutine(Production_DistributeQuest(Data.CurrentQuest.QuestType));
        }

        /// <summary>
        /// Called from the shake completion after an answer. The new quest is drawn first so
        /// PrevQuestType holds the outgoing type; the bring animation then clears the old layout
        /// and itself starts the distribute animation for the new quest.
        /// </summary>
        public void setNextQuest()
        {
            setCurrentQuest();

            DtLogger.Write_NOTICE($"정답 확인 후 문제 연출 시작.");
            StartCoroutine(Production_BringQuest(Data.PrevQuestType));
        }

        //=========

        public void OnClick_SubmitAnwser(int index)
        {
            // Input.GetKey is true while the key is held, so a click arriving while Space or
            // Return is down is ignored without locking or scoring.
            if (Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.Return))
                return;

            // Locks the buttons at once so no second answer is taken during the shake and the
            // animations that follow; the lock is lifted at the end of Production_DistributeQuest.
            JSingleton<DtWindowManager>.Instance.WindowImage.Lock_QuestButtons.gameObject.SetActive(true);

            // index picks the slot in UI.Answers, so it must be 0 to 3.
            DtButton_UI_QuestAnswer ButtonInfo = UI.Answers[index];

            // Compares the quest's Answer with the pressed button's TextValue, so the stored
            // answer must equal the option value shown on the correct button.
            bool isCorrect = isCorrect = (Data.CurrentQuest.Answer == ButtonInfo.Data.TextValue);

            Production.IsProduction = true;
            ButtonInfo.CheckAnswer(isCorrect);

            // Shakes the pressed button for 0.5 s (strength 10, vibrato 10, randomness 90, no
            // snapping, fading out). The callback runs frames later, after the scoring below has
            // already run, and then hides the warning and moves to the next quest.
            ButtonInfo.Part.MyRt.DOShakeAnchorPos(0.5f, 10, 10, 90, false, true).OnComplete(() =>
            {
                InGame.Production.Img_Warnning.gameObject.SetActive(false);
                setNextQuest();
            });

            // Counted on every submission, correct or wrong.
            DtDataCenter.CurrentStage.QuestSolvedNumber++;

            if (isCorrect)
            {
                DtLogger.Write_NOTICE($"정답");

                // Clears any warning still visible; a warning shown for a wrong answer is also
                // hidden by the shake callback.
                InGame.Production.Img_Warnning.gameObject.SetActive(false);

                JSoundManager.Instance.PlayEffectSync("Button_QuestAnswer");
                // Each correct answer gives 30 gold and extends the combo, and MaxCombo is raised
                // whenever the running combo reaches or passes it. Example: Combo 4 and MaxCombo 4
                // become Combo 5 and MaxCombo 5.
                DtDataCenter.CurrentStage.Gold += 30;
                DtDataCenter.CurrentStage.QuestCollectCount += 1;
                DtDataCenter.CurrentStage.Combo += 1;

                if (DtDataCenter.CurrentStage.Combo >= DtDataCenter.CurrentStage.MaxCombo)
                    DtDataCenter.CurrentStage.MaxCombo = DtDataCenter.CurrentStage.Combo;

            }
            else
            {
                DtLogger.Write_NOTICE($"오답");

                // The warning stays visible for the 0.5 s shake, until the callback hides it.
                InGame.Production.Img_Warnning.gameObject.SetActive(true);

                JSoundManager.Instance.PlayEffectSync("Button_QuestWrong");

                // Each quest key is stored at most once, so answering the same quest wrong twice
                // adds it only once.
                if (!JSingleton<DtWindowManager>.Instance.QuestConfirm.MyWrongQuestKey.Contains(Data.CurrentQuest.Key))
                    JSingleton<DtWindowManager>.Instance.QuestConfirm.MyWrongQuestKey.Add(Data.CurrentQuest.Key);

                // The wrong count is the number of distinct keys in that list, not the number of
                // wrong submissions. Example: wrong on keys A, B, then A again gives list [A, B]
                // and QuestInCollectCount 2.
                DtDataCenter.CurrentStage.QuestInCollectCount = JSingleton<DtWindowManager>.Instance.QuestConfirm.MyWrongQuestKey.Count;
            }
        }

        /// <summary>
        /// Shows the hint popup and passes it the current quest's Hint, so CurrentQuest must be
        /// set.
        /// </summary>
        public void OnClick_Hint()
        {
            InGame.Hint.gameObject.SetActive(true);

            InGame.Hint.InitHint(Data.CurrentQuest.Hint);
        }

        //======
        public IEnumerator Production_DistributeQuest(eQuestType type)
        {
            // Six stages, each held by a while loop that yields one frame at a time until its Step
            // flag is cleared. Stages 1 and 5 clear their flag at once; stages 2, 3, 4 and 6 wait
            // for a tween's OnComplete. Only OX and MultipleChoice start the tweens that clear
            // stages 3, 4 and 6, so type must be one of them for the coroutine to reach its end.
            Production.IsProduction = true;
            Production.Init_DistributionCheck();

            // OX shows slots 0 and 1 and hides 2 and 3; MultipleChoice shows all four. For OX the
            // stages below animate only slots 0 and 1.
            switch (type)
            {
                case eQuestType.OX:
                    {
                        UI.Answers[0].gameObject.SetActive(true);
                        UI.Answers[1].gameObject.SetActive(true);

                        UI.Answers[2].gameObject.SetActive(false);
                        UI.Answers[3].gameObject.SetActive(false);
                    }
                    break;
                case eQuestType.MultipleChoice:
                    {
                        UI.Answers[0].gameObject.SetActive(true);
                        UI.Answers[1].gameObject.SetActive(true);
                        UI.Answers[2].gameObject.SetActive(true);
                        UI.Answers[3].gameObject.SetActive(true);
                    }
                    break;
            }

            while (Production.Distribution_Step1)
            {
                // 파츠 설정
                if (Production.Distribution_Step1_Excute == false)
                {
                    // Cleared before the work, so the loop exits after this frame's yield; on the
                    // next-quest path this is where the buttons receive the new quest's options.
                    Production.Distribution_Step1 = false;
                    Production.Distribution_Step1_Excute = true;

                    switch (type)
                    {
                        case eQuestType.OX:
                            {
                                UI.Answers[0].SetButton(Data.CurrentQuest.GetEx(UI.Answers[0].Data.Index), Data.CurrentQuest.QuestType);
                                UI.Answers[1].SetButton(Data.CurrentQuest.GetEx(UI.Answers[1].Data.Index), Data.CurrentQuest.QuestType);
                            }
                            break;

                        case eQuestType.MultipleChoice:
                            {
                                UI.Answers[0].SetButton(Data.CurrentQuest.GetEx(UI.Answers[0].Data.Index), Data.CurrentQuest.QuestType);
                                UI.Answers[1].SetButton(Data.CurrentQuest.GetEx(UI.Answers[1].Data.Index), Data.CurrentQuest.QuestType);
                                UI.Answers[2].SetButton(Data.CurrentQuest.GetEx(UI.Answers[2].Data.Index), Data.CurrentQuest.QuestType);
                                UI.Answers[3].SetButton(Data.CurrentQuest.GetEx(UI.Answers[3].Data.Index), Data.CurrentQuest.QuestType);
                            }
                            break;
                    }
                }

                yield return null;
            }
            while (Production.Distribution_Step2)
            {
                // 문제 텍스트 설정
                if (Production.Distribution_Step2_Excute == false)
                {
                    Production.Distribution_Step2_Excute = true;

                    // The area grows to QuestionAreaSize over 0.2 s, then the description is typed
                    // over 0.5 s with rich-text tags honored. Stage 2 ends when the growth ends,
                    // so stage 3 runs while the text is still typing.
                    UI.QuestionAreaRt.DOSizeDelta(Production.QuestionAreaSize, 0.2f).SetEase(Ease.InSine).OnComplete(() =>
                    {
                        UI.Text_question.DOText(Data.CurrentQuest.Description, 0.5f, true).OnComplete(() =>
                        {
                            // Sets the full text once typing ends, so the final string matches
                            // Description.
                            UI.Text_question.text = Data.CurrentQuest.Description;
                        });
                        Production.Distribution_Step2 = false;
                    });
                }

                yield return null;
            }
            while (Production.Distribution_Step3)
            {
                // 옵션 사이즈 연출
                if (Production.Distribution_Step3_Excute == false)
                {
                    Production.Distribution_Step3_Excute = true;

                    switch (type)
                    {
                        case eQuestType.OX:
                            {
                                // Each button grows to its MySize in 0.1 s and moves to MyPosition
                                // in 0.2 s; the stage ends when slot 1's move ends, at a 0.1 s
                                // delay plus 0.2 s, so 0.3 s.
                                UI.Answers[0].Part.MyRt.DOSizeDelta(UI.Answers[0].Data.MySize, 0.1f).SetEase(Ease.OutSine);
                                UI.Answers[0].Part.MyRt.DOAnchorPos(UI.Answers[0].Data.MyPosition, 0.2f).SetEase(Ease.OutSine);

                                UI.Answers[1].Part.MyRt.DOSizeDelta(UI.Answers[1].Data.MySize, 0.1f).SetDelay(0.1f).SetEase(Ease.OutSine);
                                UI.Answers[1].Part.MyRt.DOAnchorPos(UI.Answers[1].Data.MyPosition, 0.2f).SetDelay(0.1f).SetEase(Ease.OutSine).OnComplete(() =>
                                {
                                    Production.Distribution_Step3 = false;
                                });
                            }
                            break;
                        case eQuestType.MultipleChoice:
                            {
                                // Same growth with starts staggered 0.1 s apart; slot 3 starts
                                // last, so the stage ends at 0.3 s plus 0.2 s, so 0.5 s.
                                UI.Answers[0].Part.MyRt.DOSizeDelta(UI.Answers[0].Data.MySize, 0.1f).SetEase(Ease.OutSine);
                                UI.Answers[0].Part.MyRt.DOAnchorPos(UI.Answers[0].Data.MyPosition, 0.2f).SetEase(Ease.OutSine);

                                UI.Answers[1].Part.MyRt.DOSizeDelta(UI.Answers[1].Data.MySize, 0.1f).SetDelay(0.1f).SetEase(Ease.OutSine);
                                UI.Answers[1].Part.MyRt.DOAnchorPos(UI.Answers[1].Data.MyPosition, 0.2f).SetDelay(0.1f).SetEase(Ease.OutSine);

                                UI.Answers[2].Part.MyRt.DOSizeDelta(UI.Answers[2].Data.MySize, 0.1f).SetDelay(0.2f).SetEase(Ease.OutSine);
                                UI.Answers[2].Part.MyRt.DOAnchorPos(UI.Answers[2].Data.MyPosition, 0.2f).SetDelay(0.2f).SetEase(Ease.OutSine);

                                UI.Answers[3].Part.MyRt.DOSizeDelta(UI.Answers[3].Data.MySize, 0.1f).SetDelay(0.3f).SetEase(Ease.OutSine);
                                UI.Answers[3].Part.MyRt.DOAnchorPos(UI.Answers[3].Data.MyPosition, 0.2f).SetDelay(0.3f).SetEase(Ease.OutSine).OnComplete(() =>
                                {
                                    Production.Distribution_Step3 = false;
                                });
                            }
                            break;
                    }
                }

                yield return null;
            }

            while (Production.Distribution_Step4)
            {
                // 옵션 가로 축소
                if (Production.Distribution_Step4_Excute == false)
                {
                    Production.Distribution_Step4_Excute = true;

                    switch (type)
                    {
                        case eQuestType.OX:
                            {
                                // Scaling X to 0 turns the buttons edge-on so their labels can be
                                // swapped unseen. The OnComplete sits on the last-starting tween;
                                // for OX it ends at 0.1 s plus 0.15 s, so 0.25 s.
                                UI.Answers[0].Part.MyRt.DOScaleX(0f, 0.15f).SetEase(Ease.OutSine);
                                UI.Answers[1].Part.MyRt.DOScaleX(0f, 0.15f).SetDelay(0.1f).SetEase(Ease.OutSine).OnComplete(() =>
                                {
                                    Production.Distribution_Step4 = false;
                                });
                            }
                            break;
                        case eQuestType.MultipleChoice:
                            {
                                // Starts staggered 0.05 s per slot; slot 3 finishes last at 0.15 s
                                // plus 0.15 s, so 0.3 s, and ends the stage.
                                UI.Answers[0].Part.MyRt.DOScaleX(0f, 0.15f).SetEase(Ease.OutSine);
                                UI.Answers[1].Part.MyRt.DOScaleX(0f, 0.15f).SetDelay(0.05f).SetEase(Ease.OutSine);
                                UI.Answers[2].Part.MyRt.DOScaleX(0f, 0.15f).SetDelay(0.1f).SetEase(Ease.OutSine);
                                UI.Answers[3].Part.MyRt.DOScaleX(0f, 0.15f).SetDelay(0.15f).SetEase(Ease.OutSine).OnComplete(() =>
                                {
                                    Production.Distribution_Step4 = false;
                                });
                            }
                            break;
                    }
                }

                yield return null;
            }

            while (Production.Distribution_Step5)
            {
                // 모두 축소된 경우 - 텍스트 변경
                if (Production.Distribution_Step5_Excute == false)
                {
                    // A one-frame stage that runs while every button has X scale 0.
                    Production.Distribution_Step5 = false;
                    Production.Distribution_Step5_Excute = true;

                    switch (type)
                    {
                        case eQuestType.OX:
                            {
                                // Loading image off and each label set from its button's
                                // TextValue; OX also turns on TextValueImage, while the
                                // multiple-choice branch leaves it as it is.
                                UI.Answers[0].Part.LoadingImage.gameObject.SetActive(false);
                                UI.Answers[1].Part.LoadingImage.gameObject.SetActive(false);

                                UI.Answers[0].Part.ButtonText.text = UI.Answers[0].Data.TextValue;
                                UI.Answers[1].Part.ButtonText.text = UI.Answers[1].Data.TextValue;

                                UI.Answers[0].Part.TextValueImage.gameObject.SetActive(true);
                                UI.Answers[1].Part.TextValueImage.gameObject.SetActive(true);
                            }
                            break;
                        case eQuestType.MultipleChoice:
                            {
                                UI.Answers[0].Part.LoadingImage.gameObject.SetActive(false);
                                UI.Answers[1].Part.LoadingImage.gameObject.SetActive(false);
                                UI.Answers[2].Part.LoadingImage.gameObject.SetActive(false);
                                UI.Answers[3].Part.LoadingImage.gameObject.SetActive(false);

                                UI.Answers[0].Part.ButtonText.text = UI.Answers[0].Data.TextValue;
                                UI.Answers[1].Part.ButtonText.text = UI.Answers[1].Data.TextValue;
                                UI.Answers[2].Part.ButtonText.text = UI.Answers[2].Data.TextValue;
                                UI.Answers[3].Part.ButtonText.text = UI.Answers[3].Data.TextValue;
                            }
                            break;
                    }
                }

                yield return null;
            }

            while (Production.Distribution_Step6)
            {
                // 축소 해제
                if (Production.Distribution_Step6_Excute == false)
                {
                    Production.Distribution_Step6_Excute = true;

                    switch (type)
                    {
                        case eQuestType.OX:
                            {
                                // Scaling X back to 1 reveals the new faces; after a bring
                                // animation the buttons enter this sequence with X scale -1, so
                                // stages 4 and 6 turn them through 0 to face forward. OX ends at
                                // 0.25 s.
                                UI.Answers[0].Part.MyRt.DOScaleX(1f, 0.15f).SetEase(Ease.OutSine);
                                UI.Answers[1].Part.MyRt.DOScaleX(1f, 0.15f).SetDelay(0.1f).SetEase(Ease.OutSine)
                                    .OnComplete(() =>
                                    {
                                        Production.Distribution_Step6 = false;
                                    });
                            }
                            break;
                        case eQuestType.MultipleChoice:
                            {
                                // Same 0.05 s stagger as stage 4; the stage ends at 0.3 s when
                                // slot 3 completes.
                                UI.Answers[0].Part.MyRt.DOScaleX(1f, 0.15f).SetEase(Ease.OutSine);
                                UI.Answers[1].Part.MyRt.DOScaleX(1f, 0.15f).SetDelay(0.05f).SetEase(Ease.OutSine);
                                UI.Answers[2].Part.MyRt.DOScaleX(1f, 0.15f).SetDelay(0.1f).SetEase(Ease.OutSine);
                                UI.Answers[3].Part.MyRt.DOScaleX(1f, 0.15f).SetDelay(0.15f).SetEase(Ease.OutSine)
                                    .OnComplete(() =>
                                    {
                                        Production.Distribution_Step6 = false;
                                    });
                            }
                            break;
                    }
                }

                yield return null;
            }

            // Reached only after all six stages; ends the production and lifts the button lock so
            // the player can answer.
            Production.IsProduction = false;
            JSingleton<DtWindowManager>.Instance.WindowImage.Lock_QuestButtons.gameObject.SetActive(false);
        }
        //======

        /// <summary>
        /// 버튼과 문제텍스트를 가져가는 연출 코루틴
        /// </summary>
        public IEnumerator Production_BringQuest(eQuestType type)
        {
            // Same stage-flag pattern over five stages, animating away the layout of type, the
            // outgoing quest's type. IsProduction and the lock are left alone; when reached
            // through an answer click, OnClick_SubmitAnwser has already set both.
            Production.Init_BringCheck();

            while (Production.Bring_Step1)
            {
                // 사이즈를 0으로 줄이기 - 단계 1
                if (Production.Bring_Step1_Excute == false)
                {
                    Production.Bring_Step1_Excute = true;

                    switch (type)
                    {
                        case eQuestType.OX:
                            {
                                // Stage 1 turns the buttons edge-on with the same timings as
                                // distribute stage 4: OX ends at 0.25 s, multiple-choice at 0.3 s.
                                UI.Answers[0].Part.MyRt.DOScaleX(0f, 0.15f).SetEase(Ease.OutSine);
                                UI.Answers[1].Part.MyRt.DOScaleX(0f, 0.15f).SetDelay(0.1f).SetEase(Ease.OutSine)
                                    .OnComplete(() =>
                                    {
                                        Production.Bring_Step1 = false;
                                    });
                            }
                            break;
                        case eQuestType.MultipleChoice:
                            {
                                UI.Answers[0].Part.MyRt.DOScaleX(0f, 0.15f).SetEase(Ease.OutSine);
                                UI.Answers[1].Part.MyRt.DOScaleX(0f, 0.15f).SetDelay(0.05f).SetEase(Ease.OutSine);

                                UI.Answers[2].Part.MyRt.DOScaleX(0f, 0.15f).SetDelay(0.1f).SetEase(Ease.OutSine);
                                UI.Answers[3].Part.MyRt.DOScaleX(0f, 0.15f).SetDelay(0.15f).SetEase(Ease.OutSine)
                                    .OnComplete(() =>
                                    {
                                        Production.Bring_Step1 = false;
                                    });
                            }
                            break;
                    }
                }

                yield return null;
            }
            while (Production.Bring_Step2)
            {
                // 모두 축소된 경우 - 텍스트 초기화
                if (Production.Bring_Step2_Excute == false)
                {
                    Production.Bring_Step2_Excute = true;

                    switch (type)
                    {
                        case eQuestType.OX:
                            {
                                // While the buttons are edge-on, every state and result image and
                                // the label are hidden and the loading image is shown, so the next
                                // face to open is a neutral loading state.
                                UI.Answers[0].Part.LoadingImage.gameObject.SetActive(true);
                                UI.Answers[0].Part.OImage.gameObject.SetActive(false);
                                UI.Answers[0].Part.OImage_Press.gameObject.SetActive(false);
                                UI.Answers[0].Part.XImage.gameObject.SetActive(false);
                                UI.Answers[0].Part.XImage_Press.gameObject.SetActive(false);
                                UI.Answers[0].Part.HoverImage.gameObject.SetActive(false);
                                UI.Answers[0].Part.CollectImage.gameObject.SetActive(false);
                                UI.Answers[0].Part.WrongImage.gameObject.SetActive(false);
                                UI.Answers[0].Part.ButtonText.gameObject.SetActive(false);

                                UI.Answers[1].Part.LoadingImage.gameObject.SetActive(true);
                                UI.Answers[1].Part.OImage.gameObject.SetActive(false);
                                UI.Answers[1].Part.OImage_Press.gameObject.SetActive(false);
                                UI.Answers[1].Part.XImage.gameObject.SetActive(false);
                                UI.Answers[1].Part.XImage_Press.gameObject.SetActive(false);
                                UI.Answers[1].Part.HoverImage.gameObject.SetActive(false);
                                UI.Answers[1].Part.CollectImage.gameObject.SetActive(false);
                                UI.Answers[1].Part.WrongImage.gameObject.SetActive(false);
                                UI.Answers[1].Part.ButtonText.gameObject.SetActive(false);
                            }
                            break;
                        case eQuestType.MultipleChoice:
                            {
                                UI.Answers[0].Part.LoadingImage.gameObject.SetActive(true);
                                UI.Answers[0].Part.OImage.gameObject.SetActive(false);
                                UI.Answers[0].Part.OImage_Press.gameObject.SetActive(false);
                                UI.Answers[0].Part.XImage.gameObject.SetActive(false);
                                UI.Answers[0].Part.XImage_Press.gameObject.SetActive(false);
                                UI.Answers[0].Part.HoverImage.gameObject.SetActive(false);
                                UI.Answers[0].Part.CollectImage.gameObject.SetActive(false);
                                UI.Answers[0].Part.WrongImage.gameObject.SetActive(false);
                                UI.Answers[0].Part.ButtonText.gameObject.SetActive(false);

                                UI.Answers[1].Part.LoadingImage.gameObject.SetActive(true);
                                UI.Answers[1].Part.OImage.gameObject.SetActive(false);
                                UI.Answers[1].Part.OImage_Press.gameObject.SetActive(false);
                                UI.Answers[1].Part.XImage.gameObject.SetActive(false);
                                UI.Answers[1].Part.XImage_Press.gameObject.SetActive(false);
                                UI.Answers[1].Part.HoverImage.gameObject.SetActive(false);
                                UI.Answers[1].Part.CollectImage.gameObject.SetActive(false);
                                UI.Answers[1].Part.WrongImage.gameObject.SetActive(false);
                                UI.Answers[1].Part.ButtonText.gameObject.SetActive(false);

                                UI.Answers[2].Part.LoadingImage.gameObject.SetActive(true);
                                UI.Answers[2].Part.OImage.gameObject.SetActive(false);
                                UI.Answers[2].Part.OImage_Press.gameObject.SetActive(false);
                                UI.Answers[2].Part.XImage.gameObject.SetActive(false);
                                UI.Answers[2].Part.XImage_Press.gameObject.SetActive(false);
                                UI.Answers[2].Part.HoverImage.gameObject.SetActive(false);
                                UI.Answers[2].Part.CollectImage.gameObject.SetActive(false);
                                UI.Answers[2].Part.WrongImage.gameObject.SetActive(false);
                                UI.Answers[2].Part.ButtonText.gameObject.SetActive(false);

                                UI.Answers[3].Part.LoadingImage.gameObject.SetActive(true);
                                UI.Answers[3].Part.OImage.gameObject.SetActive(false);
                                UI.Answers[3].Part.OImage_Press.gameObject.SetActive(false);
                                UI.Answers[3].Part.XImage.gameObject.SetActive(false);
                                UI.Answers[3].Part.XImage_Press.gameObject.SetActive(false);
                                UI.Answers[3].Part.HoverImage.gameObject.SetActive(false);
                                UI.Answers[3].Part.CollectImage.gameObject.SetActive(false);
                                UI.Answers[3].Part.WrongImage.gameObject.SetActive(false);
                                UI.Answers[3].Part.ButtonText.gameObject.SetActive(false);
                            }
                            break;
                    }

                    // Cleared right after the resets, so this stage takes a single frame.
                    Production.Bring_Step2 = false;
                }

                yield return null;
            }

            while (Production.Bring_Step3)
            {
                // 가로길이 Flip
                if (Production.Bring_Step3_Excute == false)
                {
                    Production.Bring_Step3_Excute = true;

                    switch (type)
                    {
                        case eQuestType.OX:
                            {
                                // Scaling from 0 to -1 reopens each button mirrored, showing the
                                // loading face; the buttons keep this -1 scale into the distribute
                                // animation.
                                UI.Answers[0].Part.MyRt.DOScaleX(-1f, 0.15f).SetEase(Ease.OutSine);
                                UI.Answers[1].Part.MyRt.DOScaleX(-1f, 0.15f).SetDelay(0.1f).SetEase(Ease.OutSine)
                                    .OnComplete(() =>
                                    {
                                        Production.Bring_Step3 = false;
                                    });
                            }
                            break;
                        case eQuestType.MultipleChoice:
                            {
                                UI.Answers[0].Part.MyRt.DOScaleX(-1f, 0.15f).SetEase(Ease.OutSine);
                                UI.Answers[1].Part.MyRt.DOScaleX(-1f, 0.15f).SetDelay(0.05f).SetEase(Ease.OutSine);
                                UI.Answers[2].Part.MyRt.DOScaleX(-1f, 0.15f).SetDelay(0.1f).SetEase(Ease.OutSine);
                                UI.Answers[3].Part.MyRt.DOScaleX(-1f, 0.15f).SetDelay(0.15f).SetEase(Ease.OutSine)
                                    .OnComplete(() =>
                                    {
                                        Production.Bring_Step3 = false;
                                    });
                            }
                            break;
                    }
                }

                yield return null;
            }

            while (Production.Bring_Step4)
            {
                // 사이즈를 0으로 줄이기 - 단계 2
                if (Production.Bring_Step4_Excute == false)
                {
                    Production.Bring_Step4_Excute = true;

                    switch (type)
                    {
                        case eQuestType.OX:
                            {
                                // Size and anchor position go to zero together, collapsing each
                                // button into its anchor; distribute stage 3 later grows them back
                                // to MySize and MyPosition. OX ends at 0.25 s.
                                UI.Answers[0].Part.MyRt.DOSizeDelta(Vector2.zero, 0.15f).SetEase(Ease.OutSine);
                                UI.Answers[1].Part.MyRt.DOSizeDelta(Vector2.zero, 0.15f).SetDelay(0.1f).SetEase(Ease.OutSine);

                                UI.Answers[0].Part.MyRt.DOAnchorPos(Vector2.zero, 0.15f).SetEase(Ease.OutSine);
                                UI.Answers[1].Part.MyRt.DOAnchorPos(Vector2.zero, 0.15f).SetDelay(0.1f).SetEase(Ease.OutSine)
                                    .OnComplete(() =>
                                    {
                                        Production.Bring_Step4 = false;
                                    });
                            }
                            break;
                        case eQuestType.MultipleChoice:
                            {
                                UI.Answers[0].Part.MyRt.DOSizeDelta(Vector2.zero, 0.15f).SetEase(Ease.OutSine);
                                UI.Answers[1].Part.MyRt.DOSizeDelta(Vector2.zero, 0.15f).SetDelay(0.05f).SetEase(Ease.OutSine);
                                UI.Answers[2].Part.MyRt.DOSizeDelta(Vector2.zero, 0.15f).SetDelay(0.1f).SetEase(Ease.OutSine);
                                UI.Answers[3].Part.MyRt.DOSizeDelta(Vector2.zero, 0.15f).SetDelay(0.15f).SetEase(Ease.OutSine);


                                UI.Answers[0].Part.MyRt.DOAnchorPos(Vector2.zero, 0.15f).SetEase(Ease.OutSine);
                                UI.Answers[1].Part.MyRt.DOAnchorPos(Vector2.zero, 0.15f).SetDelay(0.05f).SetEase(Ease.OutSine);
                                UI.Answers[2].Part.MyRt.DOAnchorPos(Vector2.zero, 0.15f).SetDelay(0.1f).SetEase(Ease.OutSine);
                                // Completion hangs on slot 3's move, which starts last, so the
                                // stage ends at 0.3 s.
                                UI.Answers[3].Part.MyRt.DOAnchorPos(Vector2.zero, 0.15f).SetDelay(0.15f).SetEase(Ease.OutSine)
                                    .OnComplete(() =>
                                    {
                                        Production.Bring_Step4 = false;
                                    });
                            }
                            break;
                    }
                }

                yield return null;
            }

            while (Production.Bring_Step5)
            {
                if (Production.Bring_Step5_Excute == false)
                {
                    Production.Bring_Step5_Excute = true;

                    // Text is cleared at once; the area then collapses to zero over 0.2 s after a
                    // 0.1 s delay, the size distribute stage 2 starts from.
                    UI.Text_question.text = "";
                    UI.QuestionAreaRt.DOSizeDelta(Vector2.zero, 0.2f).SetDelay(0.1f).OnComplete(() =>
                    {
                        Production.Bring_Step5 = false;
                    });
                }

                yield return null;
            }

            // Chains into the distribute animation using the type of the quest drawn in
            // setNextQuest, which can differ from type. Because this starts a new coroutine,
            // IsProduction and the lock stay on until that one finishes.
            StartCoroutine(Production_DistributeQuest(Data.CurrentQuest.QuestType));
        }

    }
}
