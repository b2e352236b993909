/*
 * Shows the end-of-stage result. OnEnable resets the confirm-button animations and fills the
 * title, the win/lose panels and the stats from DtDataCenter.CurrentStage. It then fades the
 * CanvasGroup in over one second. At the end of the fade, interaction is enabled, the three loop
 * flags are set and DOTween.timeScale is raised to 1. From then on, Update drives
 * NQuestConfirm.updateAnimation while the group is interactable. Each animation's completion
 * callback re-sets its own flag, so it loops. The buttons lead to the lobby, the rank window, a
 * stage restart or the quest review window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using DG.Tweening;

namespace Zensator.DinoTower
{
	[System.Serializable]
	public class DtWindow_InGameResult : JWindow_base
	{
		[System.Serializable]
		public class NQuestConfirm
		{
			public RectTransform ButtonRt;
			public RectTransform Pointer1Rt;
			public RectTransform Pointer2Rt;
			public Image BtFrame;

			protected bool FrameFill = true;

			public bool BtAnimationCall;

			public bool Pointer1AnimationCall;

			public bool Pointer2AnimationCall;

			public Vector3 ButtonPosOri;

			public Vector3 Pointer1PosOri;

			public Vector3 Pointer2PosOri;

			/// <summary>
			/// Rest positions are captured before Reset restores them. Awake calls this, and Awake
			/// runs before the first OnEnable.
			/// </summary>
			public void Init()
			{
				this.ButtonPosOri = this.ButtonRt.anchoredPosition;
				this.Pointer1PosOri = this.Pointer1Rt.anchoredPosition;
				this.Pointer2PosOri = this.Pointer2Rt.anchoredPosition;
				Reset();
			}

			/// <summary>
			/// Stops the button and pointer loops from restarting; tweens already running still
			/// finish, but their completion flags stay cleared until the window sets them again. The
			/// frame pulse is re-armed, since a killed pulse never sets its flag again.
			/// </summary>
			public void Reset()
			{
				this.BtAnimationCall = false;
				this.Pointer1AnimationCall = false;
				this.Pointer2AnimationCall = false;
				this.FrameFill = true;

				this.BtFrame.gameObject.SetActive(true);
				this.Pointer1Rt.anchoredPosition = this.Pointer1PosOri;
				this.Pointer2Rt.anchoredPosition = this.Pointer2PosOri;
				this.ButtonRt.anchoredPosition = this.ButtonPosOri;
			}

			public void updateAnimation()
			{
				if(this.BtAnimationCall)
				{
					this.BtAnimationCall = false;

					// Shakes for 1 s, then snaps back to the rest position so offsets never
					// accumulate across loops.
					this.ButtonRt.DOShakeAnchorPos(1f, 1f, 10, 90f).SetEase(Ease.OutQuad).onComplete += () =>
					{
						this.BtAnimationCall = true;
						this.ButtonRt.anchoredPosition = this.ButtonPosOri;
					};
				}

				if(this.Pointer1AnimationCall)
				{
					this.Pointer1AnimationCall = false;

					// Pointer 1 moves 10 right and 10 down, then back, taking 2 s per loop.
					// Pointer 2 does the same toward the left.
					this.Pointer1Rt.DOAnchorPos(this.Pointer1PosOri + new Vector3(10, -10, 0), 1f).SetEase(Ease.OutQuad).OnComplete(() =>
					{
						this.Pointer1Rt.DOAnchorPos(this.Pointer1PosOri, 1f).SetEase(Ease.OutQuad).OnComplete(() =>
						{
							this.Pointer1AnimationCall = true;
						});
					});
				}

				if(this.Pointer2AnimationCall)
				{
					this.Pointer2AnimationCall = false;

					this.Pointer2Rt.DOAnchorPos(this.Pointer2PosOri + new Vector3(-10, -10, 0), 1f).SetEase(Ease.OutQuad).OnComplete(() =>
					{
						this.Pointer2Rt.DOAnchorPos(this.Pointer2PosOri, 1f).SetEase(Ease.OutQuad).OnComplete(() =>
						{
							this.Pointer2AnimationCall = true;
						});
					});
				}

				// The frame pulses from alpha 0.3 back to 1 and is never gated by Reset, so it
				// loops whenever updateAnimation is called; Reset re-arms it.
				if(this.FrameFill)
				{
					this.FrameFill = false;

					this.BtFrame.DOFade(0.3f, 0.8f).SetEase(Ease.OutCubic).OnComplete(()=>
					{
						this.BtFrame.DOFade(1, 0.8f).SetEase(Ease.OutCubic).OnComplete(()=>
						{
							this.FrameFill = true;
						});
					});
				}
			}
		}

		public NQuestConfirm ConrfirmButton = new NQuestConfirm();

		public CanvasGroup CanvasGp;

		public GameObject WinGo;

		public GameObject LoseGo;

		public Text Text_Title;
		public Text Text_Score;
		public Text Text_AnswerCount;
		public Text Text_ErrorCount;
		public Text Text_MaxCombo;

		/// <summary>
		/// OnEnable reads this to pick the panel and title, so it has to be set before the window
		/// is enabled.
		/// </summary>
		public bool IsWin = false;

		public enum eText
		{
			Score = 0,
			Answer,
			Error,
			MaxCombo,
			Max,
		}

		public override void Awake ()
		{
			this.ConrfirmButton.Init();
		}

		public void Update()
		{
			if(this.CanvasGp.interactable)
			{
				this.ConrfirmButton.updateAnimation();
			}
		}

		public override void OnEnable()
		{
			base.OnEnable();
			this.ConrfirmButton.Reset();
			// The CanvasGroup is fetched on every enable, before initResultUI uses it right away.
			this.CanvasGp = this.gameObject.GetComponent<CanvasGroup>();
			initResultUI();
		}

		public async void OnClick_Back()
		{
			JLogger.ColorWrite(eLogColor.BLUE, "결과창 -> 로비로가기");

			await JSceneManager.Instance.ChangeScene(DtRoot.Instance.GetSceneName(DtRoot.eSceneState.Lobby));

			this.Close();
		}

		public void OnClick_Rank()
		{
			DtWindow_Rank rank = JSingleton<DtWindowManager>.Instance.Rank;
			rank.gameObject.SetActive(true);

			rank.Init(1, "ZENSATOR_Star", 999999);
		}

		public void OnClick_NextStage()
		{
			DtScene_InGame.Instance.Resume();
			// Kills all tweens without completing them, rebuilds the stage in place, then closes
			// this window.
			DOTween.KillAll(false);
			DtScene_InGame inGameScene = DtScene_InGame.Instance;

			inGameScene.StageDataClear();
			inGameScene.Initialize_Scene();

			this.Close();
		}

		public void OnClick_QuestConfirm()
		{
			JSingleton<DtWindowManager>.Instance.OpenUI(eUIType.Window_QuestConfirm);
		}

		private void initResultUI()
		{
			this.CanvasGp.alpha = 0f;
			this.CanvasGp.interactable = false;

			if (IsWin)
			{
				WinGo.SetActive(true);
				LoseGo.SetActive(false);

				this.Text_Title.text = "WIN";
			}
			else
			{
				WinGo.SetActive(false);
				LoseGo.SetActive(true);

				this.Text_Title.text = "Lose";
			}

			setText(eText.Score, DtDataCenter.CurrentStage.Score.ToString());
			// Both the correct count and the wrong count are shown against QuestSolvedNumber, for
			// example 7 / 10 and 3 / 10.
			setText(eText.Answer, string.Format("{0} / {1}", DtDataCenter.CurrentStage.QuestCollectCount, DtDataCenter.CurrentStage.QuestSolvedNumber));
			setText(eText.Error,string.Format("{0} / {1}", DtDataCenter.CurrentStage.QuestInCollectCount, DtDataCenter.CurrentStage.QuestSolvedNumber));
			setText(eText.MaxCombo, DtDataCenter.CurrentStage.MaxCombo.ToString());

			StartCoroutine(openCanvasGropProduction());
		}

		private void setText(eText type, string strValue)
		{
			switch(type)
			{
			case eText.Score: Text_Score.text = "획득 점수 :  " + strValue; break;
			case eText.Answer: Text_AnswerCount.text = "정답 횟수 :  " + strValue; break;
			case eText.Error: Text_ErrorCount.text = "틀린 횟수 :  " + strValue;; break;
			case eText.MaxCombo: Text_MaxCombo.text = "최대 정답콤보 :  " + strValue;; break;
			}
		}

		/// <summary>
		/// Time.deltaTime drives the fade, so it advances only while Time.timeScale is above zero.
		/// </summary>
		public IEnumerator openCanvasGropProduction()
		{
			bool active = true;
			float maxTime = 1;
			float timer = 0;

			while (active)
			{
				timer += Time.deltaTime;
				float value = timer / maxTime;

				// value runs from 0 to 1 (0.5 s in, it is 0.5) and can pass 1 on the last frame.
				// The check below then fixes the alpha at exactly 1.
				CanvasGp.alpha = JUtil.GetEaseCurveValue(eEaseCurveType.EaseInCubic, value, 1, 0);
						
				if (value >= 1)
				{
					CanvasGp.alpha = 1;

					this.CanvasGp.interactable = true;

					this.ConrfirmButton.BtAnimationCall = true;
					this.ConrfirmButton.Pointer1AnimationCall = true;
					this.ConrfirmButton.Pointer2AnimationCall = true;

					// The global tween scale may still be 0 from the help page, and the button
					// loops need it at 1 to run.
					DOTween.timeScale = 1f;

					yield break;
				}

				yield return null;
			}
		}
	}
}
