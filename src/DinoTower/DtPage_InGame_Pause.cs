/*
 * Handles the pause menu. Initialize stores the in-game window and shows a 1-based stage label.
 * Each button first makes the top bar's pause toggle transparent, turns it off and resumes the
 * scene before doing its own work.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Zensator.DinoTower
{
    public class DtPage_InGame_Pause : MonoBehaviour
	{
		protected DtWindow_InGame InGame;

		public Text StageName;

		public void Initialize(DtWindow_InGame inGame, int stageIndex, int levelIndex)
		{
			this.InGame = inGame;

			// The indices are 0-based: stage 0, level 2 displays as 1-2 after the +1.
			int displayStage = stageIndex + 1;
			int displayLevel = levelIndex + 1;

			this.StageName.text = string.Format("스테이지 {0}-{1}", displayStage, displayLevel);
		}

		public void OnClick_GamePlay()
		{
			DtLogger.Write_NOTICE("재생");

			Toggle tg = InGame.TopBar.Pause;
			Color fadeToCol = tg.targetGraphic.color;
			fadeToCol.a = 0f;
			tg.targetGraphic.color = fadeToCol;
			tg.isOn = false;

			DtScene_InGame.Instance.Resume();

			this.gameObject.SetActive(false);
		}

		public async void OnClick_BackLobby()
		{
			JLogger.ColorWrite(eLogColor.RED, "로비로 돌아가기.");

			Toggle tg = InGame.TopBar.Pause;
			Color fadeToCol = tg.targetGraphic.color;
			fadeToCol.a = 0f;
			tg.targetGraphic.color = fadeToCol;
			tg.isOn = false;

			DtScene_InGame.Instance.Resume();
			// This kills only tweens whose target is this component, while Replay kills every
			// tween.
			DOTween.Kill(this);
			DtScene_InGame.Instance.StageDataClear();

			// The window closes only after the awaited scene change to the lobby finishes.
			await JSceneManager.Instance.ChangeScene(DtRoot.Instance.GetSceneName(DtRoot.eSceneState.Lobby));

			this.InGame.Close();
		}

		public void OnClick_Replay()
		{
			Toggle tg = InGame.TopBar.Pause;
			Color fadeToCol = tg.targetGraphic.color;
			fadeToCol.a = 0f;
			tg.targetGraphic.color = fadeToCol;
			tg.isOn = false;

			DtScene_InGame.Instance.Resume();
			// Passing false means killed tweens neither jump to their end values nor fire their
			// completion callbacks.
			DOTween.KillAll(false);
			DtScene_InGame inGameScene = DtScene_InGame.Instance;
			inGameScene.StageDataClear();

			// The stage is cleared and rebuilt in place instead of reloading the scene.
			inGameScene.Initialize_Scene();

			this.gameObject.SetActive(false);
		}
	}
}
