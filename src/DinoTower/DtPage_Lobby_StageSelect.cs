/*
 * Two-step stage picker. Choosing a stage stores its index in DtDataCenter.CurrentStage,
 * reinitialises every level button for that stage and shows the level page. Choosing a level
 * stores the level index and loads the in-game scene. FirstInit must run first so that
 * LevelSelectButtons is filled from ButtonsRoot's children.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Zensator.DinoTower
{
    public class DtPage_Lobby_StageSelect : JWindow_base
    {
        [System.Serializable]
        public class NStageSelect
        {
            public GameObject PageGo;
            public int CurrentSelectStageIndex;

        }

        [System.Serializable]
        public class NLevelSelect
        {
            public GameObject PageGo;
            public GameObject ButtonsRoot;
            public Text Text_SubStageTitle;
            public int CurrentSelectLevelIndex;


            public Sprite Sprite_ForestStageButton;
            public Sprite Sprite_DesertStageButton;
            public Sprite Sprite_IceStageButton;
            public Sprite Sprite_ForestStageButtonHover;
            public Sprite Sprite_DesertStageButtonHover;
            public Sprite Sprite_IceStageButtonHover;

            /// <summary>
            /// Starts with five slots. FirstInitButtons writes one slot per child of ButtonsRoot by
            /// index, so a child count above the array's length throws IndexOutOfRangeException.
            /// </summary>
            public DtButton_UI_LevelSelect[] LevelSelectButtons = new DtButton_UI_LevelSelect[5];

            
            public void FirstInitButtons()
            {
                // Buttons are taken in child order, so child i becomes slot i. Each child must
                // carry a DtButton_UI_LevelSelect, because the component is used without a null
                // check.
                int m_btnCount = ButtonsRoot.transform.childCount;

                for (int i = 0; i < m_btnCount; i++)
                {
                    var m_uiButton = ButtonsRoot.transform.GetChild(i).gameObject.GetComponent<DtButton_UI_LevelSelect>();

                    m_uiButton.FirstInit();
                    LevelSelectButtons[i] = m_uiButton;
                }
            }

        }


        public NStageSelect StageSelect = new NStageSelect();
        public NLevelSelect LevelSelect = new NLevelSelect();

        public DtWindow_Lobby Lobby;

        public void FirstInit()
        {
            LevelSelect.FirstInitButtons();

        }

        //  스테이지 입장
        private async void enterInGame()
        {
            // The method is async void, so OnClick_SelectLevel returns before the scene change
            // finishes.
            await JSceneManager.Instance.ChangeScene(
             DtRoot.Instance.GetSceneName(DtRoot.eSceneState.InGame)
            );
        }

        // 서브스테이지 선택창 닫기
        public void OnClick_Level_Close()
        {
            LevelSelect.PageGo.SetActive(false);
        }


        public void OnClick_SelectLevel(int levelIdx)
        {
            LevelSelect.CurrentSelectLevelIndex = levelIdx;
            // The level index goes into the shared stage data before loading, so DtWindow_InGame
            // can read it when it initialises its Pause page.
            DtDataCenter.CurrentStage.StageLevelIndex = levelIdx;
            enterInGame();

        }

        // 스테이지 선택창 닫기
        public void OnClick_Stage_Close()
        {
            StageSelect.PageGo.SetActive(false);
        }

        public void OnClick_Stage_SelectStage(int stageIdx)
        {
            StageSelect.CurrentSelectStageIndex = stageIdx;
            // 스테이지 이미지, 버튼 이미지 변경
            DtDataCenter.CurrentStage.StageIndex = StageSelect.CurrentSelectStageIndex;

            // Every slot is re-initialised with the new stage index. A slot left empty by
            // FirstInitButtons would throw here.
            foreach (var but in LevelSelect.LevelSelectButtons)
            {
                but.Init(stageIdx, this);
            }

            LevelSelect.PageGo.SetActive(true);
        }
    }

}//end of namespace Zensator.DinoTower
