/*
 * Root MonoBehaviour that boots the game. In Awake it publishes itself as Instance, loads the data
 * tables from the inspector-assigned JSON, verifies every quest table entry, initializes DtBase
 * and sets the frame checker's visibility. In Start it loads the start scene. Its properties are
 * shortcuts to the in-game scene and its stage managers, and Update toggles the frame checker with
 * the P key.
 */
#define DtINGAME_TEST

using UnityEngine;
using static Zensator.DinoTower.DtDataInfoManager;
using System;

namespace Zensator.DinoTower
{
    public class DtRoot : MonoBehaviour
    {
        public static DtRoot Instance;

        /// <summary>
        /// Nested Serializable classes group related fields in the Unity inspector.
        /// </summary>
        [Serializable]
        public class NManager
        {
            public JSceneManager SceneManager;
        }

        [Serializable]
        public class NSetting
        {
            public int StageIndex_URL = -1;
            public bool checkFrame;
            public int StartStage = 1;
            public float GameSpeed = 1f;
            public bool MuteSound;
            /// <summary>
            /// Used as given only outside release builds; in release, changeStartScene overrides it
            /// with the logo scene.
            /// </summary>
            public string StartScene = "DtLogoScene";
            public bool VirtualServer = true;

            public TextAsset DataInfoJson;
            public Camera MainCamera;
            public Camera PostCamera;
        }

        [Serializable]
        public class NGameUI
        {
            public DtFrameChecker FrameChecker;
        }

        public NManager Manager = new NManager();
        public NSetting Setting = new NSetting();
        public NGameUI GameUI = new NGameUI();
        public DtNetData_User UserData = new DtNetData_User();

        public DtScene_InGame MainGame
        {
            get => DtScene_InGame.Instance;
        }

        public DtScene_Lobby Lobby
        {
            get => DtScene_Lobby.Instance;
        }

        /// <summary>
        /// These four properties forward through MainGame, so they depend on the in-game scene's
        /// instance and its stage managers being present.
        /// </summary>
        public DtStageGameMap StageGameMap
        {
            get => MainGame.StageManagers.GameMap;
        }

        public DtStageWave StageWave
        {
            get => MainGame.StageManagers.Wave;
        }

        public DtStageActor StageActor
        {
            get => MainGame.StageManagers.Actor;
        }

        public DtStageUserInput StageUserInput
        {
            get => MainGame.StageManagers.UserInput;
        }

        public void Awake()
        {
            Instance = this;

            Setting.StageIndex_URL = GetStageInUrl();
            DtLogger.Write_NOTICE($"StageURL : {Setting.StageIndex_URL}");

            // The data has to be loaded before the quest loop below reads AllDatas.
            DtDataInfoManager.LoadAll(Setting.DataInfoJson);

            foreach (var data in DtDataInfoManager.AllDatas[(int)eDataInfoType.QuestTable])
            {
                (data.Value as DtDataInfo_QuestTable).DataVerification();
            }

            DtBase.Initialize();

            GameUI.FrameChecker.gameObject.SetActive(Setting.checkFrame);
        }

        public void Start()
        {
            // Scene loading waits until Start, so every Awake in this scene, including the data
            // load above, has already run.
            changeStartScene();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.P))
            {
                // The early return makes a single P press either hide or show the checker, not
                // both.
                if (GameUI.FrameChecker.gameObject.activeSelf == true)
                {
                    GameUI.FrameChecker.gameObject.SetActive(false);
                    return;
                }

                GameUI.FrameChecker.gameObject.SetActive(true);
            }
        }

        private void changeStartScene()
        {
            if(DtBase.ReleaseVersion == true)
            {
                Setting.StartScene = "DtLogoScene";
            }

            // 시작 씬 로드
            Manager
                .SceneManager
                .ChangeScene(Setting.StartScene, null, null, false)
                .WrapErrors();
        }

        /// <summary>
        /// Maps a scene state to its scene name; Max or any other value gives an empty string.
        /// </summary>
        public string GetSceneName(eSceneState state)
        {
            switch (state)
            {
                case eSceneState.Logo: return "DtLogoScene";

                case eSceneState.Lobby: return "DtLobbyScene";

                case eSceneState.InGame: return "DtInGameScene";
                
                default: return "";
            }
        }

        public static int GetStageInUrl()
        {
            // Returns -1, which Awake stores in StageIndex_URL and logs.
            return -1;
        }

        public enum eSceneState
        {
            Logo,
            Lobby,
            InGame,
            Max,
        }


    }
}
