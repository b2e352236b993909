/*
 * Runs the in-game scene of one stage. On enable it clears the start flags and fades the screen to
 * black and back, swapping the lobby UI for the in-game UI while covered. It also builds the stage
 * right away: it reads the lobby's chosen stage and level, spawns the background, and starts the
 * wave, actor, input and map managers. Per-frame play begins only after both the stage data and
 * the fade-in have reported ready, which a coroutine turns into StageUpdate. Each live frame then
 * advances stage time and checks castle hearts and wave state, ending in GameOver or GameClear,
 * and both of these freeze play through Pause.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
    public class DtScene_InGame : JScene
    {
        /// <summary>
        /// Set in both Awake and OnEnable, so it points at whichever in-game scene last woke or was
        /// enabled.
        /// </summary>
        public static DtScene_InGame Instance;

        /// <summary>
        /// Flags that gate per-frame play. Update only checks StageUpdate, and only
        /// CheckStartStageUpdate sets it, once both check flags are true.
        /// </summary>
        [Serializable]
        public class NSetting
        {
            public bool StageUpdate = false;
            public bool InitDataCheck = false;
            public bool InitProductionCheck = false;

            /// <summary>
            /// Called first in Initialize_Scene so that a re-enabled scene cannot resume updating
            /// before its new stage data and fade are ready.
            /// </summary>
            public void Init()
            {
                StageUpdate = false;
                InitDataCheck = false;
                InitProductionCheck = false;
            }

            /// <summary>
            /// Polls once per frame. StageInit sets InitDataCheck and the fade-in callback sets
            /// InitProductionCheck, in either order. When both are set, it raises StageUpdate and
            /// ends.
            /// </summary>
            public IEnumerator CheckStartStageUpdate()
            {
                var loop = true;
                while (loop)
                {
                    if (InitDataCheck && InitProductionCheck)
                    {
                        StageUpdate = true;
                        yield break;
                    }

                    loop = true;
                    yield return null;
                }
            }
        }

        [Serializable]
        public class NData
        {
            /// <summary>
            /// Filled by initDefaultSetting from the lobby's selected stage and level, and read
            /// afterwards by StageInit, initBackgroundObject and initStageManager, so it must be
            /// set before them.
            /// </summary>
            public DtDataInfo_Stage DataInfo_Stage;
        }

        /// <summary>
        /// Holds the four manager components that addStageManager creates in Awake.
        /// </summary>
        [Serializable]
        public class NStageManager
        {
            public DtStageGameMap GameMap;
            public DtStageWave Wave;
            public DtStageUserInput UserInput;
            public DtStageActor Actor;
        }

        [Serializable]
        public class NInteraction
        {
            public DtTowerPoint TowerPoint;
            public DtTowerRangeUI TowerRangeUI;
        }

        public NSetting Setting = new NSetting();
        public NData Data = new NData();
        public NStageManager StageManagers = new NStageManager();
        public NInteraction Interaction = new NInteraction();

        public DtTowerPoint TowerPoint
        {
            get { return Interaction.TowerPoint; }
        }

        public DtTowerRangeUI RangeUI
        {
            get { return Interaction.TowerRangeUI; }
        }

        /// <summary>
        /// Creates the stage managers here, before OnEnable runs Initialize_Scene, because
        /// StageInit calls StartStage on each of them. The range UI turned on here is switched off
        /// again by StageInit.
        /// </summary>
        public void Awake()
        {
            Instance = this;
            addStageManager();

            RangeUI.gameObject.SetActive(true);
        }

        public override void OnEnable()
        {
            base.OnEnable();
            Instance = this;
            Initialize_Scene();
        }
        
        /// <summary>
        /// The fade and the stage build overlap. StageInit runs synchronously at the end of this
        /// call while the first tween is still playing, and its InitDataCheck meets the
        /// InitProductionCheck set when the fade-in completes. With two 2-second tweens at
        /// DOTween.timeScale 1, play starts about 4 seconds after enabling.
        /// </summary>
        public void Initialize_Scene()
        {
            Setting.Init();
            
            StopCoroutine(Setting.CheckStartStageUpdate());
            StartCoroutine(Setting.CheckStartStageUpdate());
            
            JSingleton<DtWindowManager>.Instance.SetFadeImage(true, 0f);
            Image fade = JSingleton<DtWindowManager>.Instance.WindowImage.FadeInOut;
			// Fades to full alpha first; the lobby-to-in-game window swap and the stage BGM happen
			// while the screen is covered, then a second 2-second fade reveals the game.
			fade.DOFade(1, 2f).SetEase(Ease.OutCubic).OnComplete(()=>
            {
                JSingleton<DtWindowManager>.Instance.CloseUI(eUIType.Window_Lobby);
                JSingleton<DtWindowManager>.Instance?.InGame?.Production?.ResetProduction();
                JSingleton<DtWindowManager>.Instance.OpenUI(eUIType.Window_InGame);
                PlayStageBGM(DtDataCenter.CurrentStage.StageIndex);   // 스테이지마다 BGM 적용
                fade.DOFade(0, 2f).SetEase(Ease.OutCubic).OnComplete(() =>
                {
                    JSingleton<DtWindowManager>.Instance.SetFadeImage(false, 0f);
                    // Completes the second half of the start gate, and the wave is flagged at the
                    // same moment.
                    Setting.InitProductionCheck = true;
                    StageManagers.Wave.WState.UpdateReadyWave = true;
                    JSingleton<DtWindowManager>.Instance.InGame.TopBar.OnClick_GameInfo(true);
                });
            });
            // Called outside the tween callbacks, so stage data is ready long before the fade
            // finishes.
            StageInit();
        }

        /// <summary>
        /// Hides the tower interaction objects and the in-game windows. The null-conditional checks
        /// let this run when the window manager or any of these windows is absent.
        /// </summary>
        public override void OnDisable()
        {
            base.OnDisable();

            TowerPoint.gameObject.SetActive(false);
            RangeUI.gameObject.SetActive(false);

            if (null != JSingleton<DtWindowManager>.Instance?.InGame)
                JSingleton<DtWindowManager>.Instance?.InGame.gameObject.SetActive(false);
            if (null != JSingleton<DtWindowManager>.Instance?.GameResult)
                JSingleton<DtWindowManager>.Instance?.GameResult.gameObject.SetActive(false);
            if (null != JSingleton<DtWindowManager>.Instance?.ConstructMenu)
                JSingleton<DtWindowManager>.Instance?.ConstructMenu.gameObject.SetActive(false);
            if (null != JSingleton<DtWindowManager>.Instance?.UpgradeMenu)
                JSingleton<DtWindowManager>.Instance?.UpgradeMenu.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns early while paused or before the start gate opens, so stage time and win/lose
        /// checks advance only during live play.
        /// </summary>
        public void Update()
        {
            if (DtDataCenter.Pause || Setting.StageUpdate == false)
                return;

            updateGameTime();
            updateGameCondition();
        }

        /// <summary>
        /// Each manager gets its own child GameObject under this scene, so it shares the scene's
        /// lifetime.
        /// </summary>
        private void addStageManager()
        {
            GameObject goGameMap = new GameObject("DtStageGameMap");
            goGameMap.transform.parent = transform;
            StageManagers.GameMap = goGameMap.AddComponent<DtStageGameMap>();

            GameObject goWave = new GameObject("DtStageWave");
            goWave.transform.parent = transform;
            StageManagers.Wave = goWave.AddComponent<DtStageWave>();

            GameObject goUserInput = new GameObject("DtUserInput");
            goUserInput.transform.parent = transform;
            StageManagers.UserInput = goUserInput.AddComponent<DtStageUserInput>();

            GameObject goStageActor = new GameObject("DtStageActor");
            goStageActor.transform.parent = transform;
            StageManagers.Actor = goStageActor.AddComponent<DtStageActor>();
        }

        /// <summary>
        /// Order matters. initDefaultSetting fills Data.DataInfo_Stage, which the later steps read.
        /// Old objects are cleared before the new background is spawned, and the map manager then
        /// scans that background for tiles.
        /// </summary>
        public void StageInit()
        {
            initDefaultSetting();

            DtObjectManager.Instance.ClearAllObject(true);
            DtLogger.Write_GameLogic("그룹오브젝트 초기화 완료");

            initBackgroundObject();

            initStageManager(Data.DataInfo_Stage.StageIndex, Data.DataInfo_Stage.LevelIndex);

            RangeUI.gameObject.SetActive(false);
            TowerPoint.gameObject.SetActive(false);

            JSingleton<DtWindowManager>.Instance.QuestConfirm.MyWrongQuestKey.Clear();

            JSingleton<DtWindowManager>.Instance.ConstructMenu.gameObject.SetActive(false);
            JSingleton<DtWindowManager>.Instance.UpgradeMenu.gameObject.SetActive(false);
            DtLogger.Write_GameLogic("UI 초기화");
            
            // Set last, so the start gate sees the data as ready only after every manager has
            // started.
            Setting.InitDataCheck = true;
        }

        /// <summary>
        /// Reached from updateGameCondition when the castle's hearts run out. Pause sets
        /// DtDataCenter.Pause, which stops Update from calling this again on the next frame.
        /// </summary>
        public void GameOver()
        {
            Pause();
            JSoundManager.Instance.PlayEffectSync("Effect_GameFail", 1f, 0);
            JSingleton<DtWindowManager>.Instance.GameResult.IsWin = false;
            JSingleton<DtWindowManager>.Instance.GameResult.gameObject.SetActive(true);
        }

        /// <summary>
        /// Reached when the last wave's attackers are all dead, and also from
        /// DtStageActor.OnBossDead in Siege mode. The server gets one-based numbers: stage index 0,
        /// level index 2 is sent as 1 and 3. Guest logins skip the report.
        /// </summary>
        public void GameClear()
        {
            Pause();
            JSoundManager.Instance.PlayEffectSync("Effect_GameSuccess", 1f, 0);
            JSingleton<DtWindowManager>.Instance.GameResult.IsWin = true;
            JSingleton<DtWindowManager>.Instance.GameResult.gameObject.SetActive(true);

            if (!NetworkManager.isGuestLogin)
                NetworkManager.StageClear(DtRoot.Instance.UserData.Grade, DtDataCenter.CurrentStage.StageIndex + 1, DtDataCenter.CurrentStage.StageLevelIndex + 1);
        }

        /// <summary>
        /// Freezes play on several fronts. It sets the DtDataCenter flag that Update checks, zeroes
        /// actor animators and pauses particle systems under the object root, and stops background
        /// animators. It also halts every DOTween tween through the global timeScale.
        /// </summary>
        public void Pause()
        {
            DtDataCenter.Pause = true;
            
            GameObject group = DtObjectManager.Instance.ObjectRoot;

            var actors = group.GetComponentsInChildren<DtActor>();
            foreach (var actor in actors)
                if (null != actor.Animator)
                    actor.AnimatorSpeed = 0f;
            group.GetComponentsInChildren<ParticleSystem>().ForEach(ps =>
            {
                ps.Pause();
            });
            DtObjectManager.Instance.GetGroupObject(DtObjectManager.eObjectType.Background).GetComponentsInChildren<Animator>().ForEach(am =>
            {
                am.speed = 0f;
            });
            DOTween.timeScale = 0f;
        }
        
        /// <summary>
        /// Resume mirrors Pause, restoring speed 1 rather than any earlier speed, and plays on only
        /// the particles that the pause stopped.
        /// </summary>
        public void Resume()
        {
            DtDataCenter.Pause = false;
            
            GameObject group = DtObjectManager.Instance.ObjectRoot;

            var actors = group.GetComponentsInChildren<DtActor>();
            foreach (var actor in actors)
                if (null != actor.Animator)
                    actor.AnimatorSpeed = 1f;
            group.GetComponentsInChildren<ParticleSystem>().ForEach(ps =>
            {
                if (ps.isPaused)
                    ps.Play();
            });
            DtObjectManager.Instance.GetGroupObject(DtObjectManager.eObjectType.Background).GetComponentsInChildren<Animator>().ForEach(am =>
            {
                am.speed = 1f;
            });
            DOTween.timeScale = 1f;
        }

        /// <summary>
        /// StageTime gains the frame delta only during live play, since Update skips this method
        /// while paused, and DtDataCenter.Update then sees the new time. In Time mode TimeAttack
        /// counts down by the same delta: 60 becomes about 59.983 after a 1/60-second frame.
        /// </summary>
        private void updateGameTime()
        {
            DtDataCenter.StageDeltaTime = Time.deltaTime;
            DtDataCenter.StageTime += DtDataCenter.StageDeltaTime;

            DtDataCenter.Update();
            
            switch (DtDataCenter.GameMode)
            {
                case eGameMode.Normal:
                    break;
                case eGameMode.Time:
                    DtDataCenter.TimeAttack -= Time.deltaTime;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Loss is checked first and returns, so a frame where hearts reach zero and the last wave
        /// dies together counts as a loss. When no castle exists, the loss check is skipped.
        /// </summary>
        private void updateGameCondition()
        {
            if (null != DtCastle.Instance && DtCastle.Instance.HeartCount <= 0)
            {
                GameOver();
                return;
            }

            if (StageManagers.Wave.IsAllDeathAttaker && StageManagers.Wave.IsLastWave)
                GameClear();
        }

        /// <summary>
        /// Resets CurrentStage, copies the lobby's selected stage and level indices into it, and
        /// looks up the matching stage data. Every later step in StageInit relies on these values.
        /// </summary>
        private void initDefaultSetting()
        {
            DtDataCenter.CurrentStage.Reset();
            DtDataCenter.CurrentStage.StageIndex = JSingleton<DtWindowManager>.Instance.Lobby.SelectStageIndex;
            DtDataCenter.CurrentStage.StageLevelIndex = JSingleton<DtWindowManager>.Instance.Lobby.SelectLevelIndex;

            Data.DataInfo_Stage = DtDataInfoManager.FindStageInfo(DtDataCenter.CurrentStage.StageIndex,
                DtDataCenter.CurrentStage.StageLevelIndex);

            DtLogger.Write_GameLogic(
                $"현재 스테이지 데이터 초기화 완료.- [ {DtDataCenter.CurrentStage.StageIndex}-{DtDataCenter.CurrentStage.StageLevelIndex} ]");
        }

        /// <summary>
        /// Spawns the stage's background prefab by resource name at the origin under the background
        /// group, then registers it. DtStageGameMap later scans this group for rows, tiles and
        /// background objects.
        /// </summary>
        private void initBackgroundObject()
        {
            Transform bgRoot = DtObjectManager.Instance.GetGroupObject(DtObjectManager.eObjectType.Background);

            GameObject goObjectRoot = DtPrefabManager.Instance.NewBackground(
                Data.DataInfo_Stage.BackgroundResourceName,
                Vector3.zero, Quaternion.identity, bgRoot);

            DtObjectManager.Instance.AttachObject(DtObjectManager.eObjectType.Background, goObjectRoot);

            DtLogger.Write_GameLogic($"배경오브젝트 생성 완료");
        }

        /// <summary>
        /// DtDataCenter.StartStage receives the stage data before any manager starts. The map
        /// starts last, and it spawns the castle when the background has a castle tile.
        /// </summary>
        private void initStageManager(int stageIdx, int levelIdx)
        {
            DtDataCenter.StartStage(Data.DataInfo_Stage);
            StageManagers.Wave.StartStage(stageIdx, levelIdx);
            DtLogger.Write_GameLogic($"스테이지 웨이브 초기화 완료");
            StageManagers.Actor.StartStage(stageIdx, levelIdx);
            DtLogger.Write_GameLogic($"스테이지 액터 초기화 완료");
            StageManagers.UserInput.StartStage(stageIdx, levelIdx);
            DtLogger.Write_GameLogic($"인풋 초기화 완료");
            StageManagers.GameMap.StartStage(stageIdx, levelIdx);
            DtLogger.Write_GameLogic($"게임맵 초기화 완료");

            DtLogger.Write_GameLogic($"스테이지 내부 초기화 완료");
        }

        /// <summary>
        /// Ends the map, wave, actor and input managers, then clears objects. This drops the map's
        /// tile references and the actor list, so StageInit must run again before they are used.
        /// </summary>
        public void StageDataClear()
        {
            StageManagers.GameMap.EndStage();
            StageManagers.Wave.EndStage();
            StageManagers.Actor.EndStage();
            StageManagers.UserInput.EndStage();

            DtObjectManager.Instance.ClearAllObject(false);
            DtLogger.Write_NOTICE($"게임 데이터 클리어");
        }
        
        /// <summary>
        /// Maps stage index 0 through 5 to the six stage BGM constants; for example, index 2 plays
        /// Sound_BGM_Stage3.
        /// </summary>
        public void PlayStageBGM(int stage)
        {
            string path = "";
            if (stage == 0) path = DtConstValue.Sound_BGM_Stage1;
            else if (stage == 1) path =  DtConstValue.Sound_BGM_Stage2;
            else if (stage == 2) path =  DtConstValue.Sound_BGM_Stage3;
            else if (stage == 3) path =  DtConstValue.Sound_BGM_Stage4;
            else if (stage == 4) path =  DtConstValue.Sound_BGM_Stage5;
            else if (stage == 5) path =  DtConstValue.Sound_BGM_Stage6;
                
            JSoundManager.Instance.PlayBGM(path, true, false);
        }
    }
}
