/*
 * Runs the in-game top bar: labels for wave, score, remaining monsters, gold and hearts, plus
 * back, info and pause buttons. Each call to UpdateTopBar reads the current scene and stage data
 * and compares each new label with the text already shown. A changed value first triggers a short
 * flash of that field's hover image and is then written. Initialize must run first, to store the
 * in-game window the button handlers use and to hide the hover images.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
    public class DtPage_InGame_TopBar : MonoBehaviour
    {
        /// <summary>
        /// 게임 정보창 객체
        /// </summary>
        protected DtWindow_InGame InGame;

        /// <summary>
        /// 게임 정보 : 정보창에서 사용할 텍스트
        /// </summary>
        public Text Wave;
        public Text Score;
        public Text KillMonster;
        public Text Gold;
        public Text Heart;

        public Toggle Pause;
        /// <summary>
        /// Max has no branch in SetInfoTextUI or ShineHover, so passing it changes nothing.
        /// </summary>
        public enum eInfoTextUI
        {
            WaveLevel,
            Score,
            KillMonster,
            Gold,
            Heart,
            Max
        }

        [Serializable]
        public class NHover
        {
            public Image Score;
            public Image KillMonster;
            public Image Heart;
            public Image Gold;
        }

        public NHover Hover = new NHover();

        public void Initialize(DtWindow_InGame inGame)
        {
            InGame = inGame;

            // The hover images start hidden and appear only during a ShineHover flash.
            Hover.Gold.gameObject.SetActive(false);
            Hover.KillMonster.gameObject.SetActive(false);
            Hover.Score.gameObject.SetActive(false);
            Hover.Heart.gameObject.SetActive(false);
        }

        public void UpdateTopBar()
        {
            DtScene_InGame scene = DtScene_InGame.Instance;
            if (null != scene)
            {
                //  웨이브 인덱스가 몇번인지
                string index = (DtScene_InGame.Instance.StageManagers.Wave.CurrentWaveIndex + 1).ToString();

                //  웨이브UI
                SetInfoTextUI(eInfoTextUI.WaveLevel, index);

                //  골드UI
                int coin = DtDataCenter.CurrentStage.Gold;
                // Change detection rebuilds the exact string SetInfoTextUI writes, so a prefix
                // edited in one place must be edited in the other. E.g. gold 120 against a label
                // showing 100 flashes and then updates.
                if (string.Format("골드 : {0}", coin) != Gold.text)
                {
                    ShineHover(DtPage_InGame_TopBar.eInfoTextUI.Gold);
                }
                SetInfoTextUI(eInfoTextUI.Gold, coin.ToString());

                //  남은 몬스터 수UI
                string killCount = scene.StageManagers.Actor.AttackerCount.ToString() + "/" +
               scene.StageManagers.Wave.CurrentWaveMaxMonsterCount.ToString();
                // The prefix has two spaces, matching SetInfoTextUI. The value is the current
                // attacker count over the wave's maximum, e.g. 3/10.
                if ("남은몬스터 :  " + killCount != KillMonster.text)
                {
                    ShineHover(DtPage_InGame_TopBar.eInfoTextUI.KillMonster);
                }
                SetInfoTextUI(eInfoTextUI.KillMonster, killCount);

                //  게임 점수 UI
                int score = DtDataCenter.CurrentStage.Score;
                if (string.Format("획득점수 : {0}", score) != Score.text)
                {
                    ShineHover(DtPage_InGame_TopBar.eInfoTextUI.Score);
                }
                SetInfoTextUI(eInfoTextUI.Score, score.ToString());

                //  하트 UI
                int hp = DtCastle.Instance.HeartCount;    //  음수 방지
                // Clamping before the comparison makes a negative count display as 0 and stop
                // flashing once the label shows 0.
                if (hp < 0) hp = 0;
                if (string.Format("체력 : {0}", hp) != Heart.text)
                {
                    ShineHover(DtPage_InGame_TopBar.eInfoTextUI.Heart);
                }
                SetInfoTextUI(eInfoTextUI.Heart, hp.ToString());
            }
        }

        public void SetInfoTextUI(eInfoTextUI type, string strValue)
        {
            if (type == eInfoTextUI.WaveLevel)
            {
                Wave.text = "웨이브 : "+ strValue;
                // Only the wave label has its alignment reset on every call.
                Wave.alignment = TextAnchor.MiddleLeft;
            }
            else if(type==eInfoTextUI.Score)
            {
                Score.text = "획득점수 : " + strValue;
            }
            else if (type == eInfoTextUI.KillMonster)
            {
                KillMonster.text = "남은몬스터 :  " + strValue;
            }
            else if (type == eInfoTextUI.Gold)
            {
                Gold.text = "골드 : " + strValue;
            }
            else if (type == eInfoTextUI.Heart)
            {
                Heart.text = "체력 : " + strValue;
            }
        }

        public async void OnClick_BackLobby()
        {
            // GUI Management
            JLogger.ColorWrite(eLogColor.RED, "로비로 돌아가기.");

            // Kills the tweens whose target is this component before leaving. ShineHover's fades
            // target the hover Images instead.
            DOTween.Kill(this);
            DtScene_InGame.Instance.StageDataClear();
            // As async void it cannot be awaited by the button event. The window closes only after
            // ChangeScene completes.
            await JSceneManager.Instance.ChangeScene(DtRoot.Instance.GetSceneName(DtRoot.eSceneState.Lobby));
            InGame.Close();
        }

        public void OnClick_GameInfo(bool gamestart = false)
        {
            // GUI Management
            JLogger.ColorWrite(eLogColor.RED, "게임 설명창.");
            JSoundManager.Instance.PlayEffectSync("Button_Pause");
            DtLogger.Write_NOTICE("게임정보");

            // The game is paused before the info window is shown and initialised with the
            // gamestart flag.
            DtScene_InGame.Instance.Pause();
            InGame.GameInfo.gameObject.SetActive(true);
            InGame.GameInfo.Initialze(gamestart);
        }

        public void OnClick_PauseGame()
        {
            // The toggle's graphic goes invisible (alpha 0) when on and visible when off. The game
            // is paused and the pause window shown on every click, whichever state the toggle is
            // in.
            Color Color = Pause.targetGraphic.color;

            if (Pause.isOn)
                Color.a = 0;
            else
                Color.a = 1;
            Pause.targetGraphic.color = Color;

            // GUI Management
            JSoundManager.Instance.PlayEffectSync("Button_Pause");

            DtLogger.Write_NOTICE("일시정지");

            DtScene_InGame.Instance.Pause();
            InGame.Pause.gameObject.SetActive(true);
        }

        public void ShineHover(eInfoTextUI type)
        {
            Image target=null;

            if (type == DtPage_InGame_TopBar.eInfoTextUI.Score)
            {
                target = Hover.Score;
            }
            else if (type == DtPage_InGame_TopBar.eInfoTextUI.KillMonster)
            {
                target = Hover.KillMonster;
            }
            else if (type == DtPage_InGame_TopBar.eInfoTextUI.Gold)
            {
                target = Hover.Gold;
            }
            else if (type == DtPage_InGame_TopBar.eInfoTextUI.Heart)
            {
                target = Hover.Heart;
            }

            // Wave has no hover image, so it returns here without flashing.
            if (target == null) return;

            // Killing first restarts a running flash from alpha 0, so rapid changes do not stack
            // fades.
            DOTween.Kill(target);

            target.gameObject.SetActive(true);
            target.color = new Color(target.color.r,target.color.g,target.color.b,0);
            // Timeline: fade in over 0.35 s, hold 1.25 s, fade out over 0.35 s, then deactivate,
            // about 1.95 s in total.
            target.DOFade(1f, 0.35f).SetEase(Ease.InOutCirc).OnComplete(() =>
            {
                target.DOFade(0, 0.35f).SetDelay(1.25f).SetEase(Ease.InOutCirc).OnComplete(()=>
                {
                    target.gameObject.SetActive(false);
                });
            });
        }
    }
}
