/*
 * Lobby window that wires its pages together. Awake finds the three pages among its children,
 * gives each a back-reference and runs their FirstInit once. Each enable then resets the layout to
 * show only the main page, closes the rank window and starts the lobby music. If a stage index
 * arrived through the URL setting, it also opens the stage picker on that stage.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
    public class DtWindow_Lobby : JWindow_base
    {


        public DtPage_Lobby_Main Page_Main;
        public DtPage_Lobby_MyInfo Page_MyInfo;
        public DtPage_Lobby_StageSelect Page_StageSelect;
        public DtWindow_Rank Page_Rank;
        public GameObject PopupTemp;

        public int SelectStageIndex
        {
            get { return Page_StageSelect.StageSelect.CurrentSelectStageIndex; }
        }
        public int SelectLevelIndex
        {
            get { return Page_StageSelect.LevelSelect.CurrentSelectLevelIndex; }
        }
        
        //  씬이 로드되면 호출된다.
        public override void Awake()
        {
            DtLogger.Write_GameLogic("로비 UI 최초 초기화");
            findPage();
        }
        // SetActive(true) 되면 호출된다.
        public override void OnEnable()
        {
                base.OnEnable();
            DtLogger.Write_GameLogic("로비 UI 초기화");
            // The page components are activated first, then their inner roots are set so that only
            // the main page's root stays visible.
            Page_Main.gameObject.SetActive(true);
            Page_MyInfo.gameObject.SetActive(true);
            Page_StageSelect.gameObject.SetActive(true);

            // The rank window is closed through the window manager on every enable, so it never
            // stays open across lobby visits.
            JSingleton<DtWindowManager>.Instance.CloseUI(eUIType.Window_Rank);

            Page_Main.PageGo.SetActive(true);
            Page_MyInfo.PageGo.SetActive(false);
            Page_StageSelect.StageSelect.PageGo.SetActive(false);
            Page_StageSelect.LevelSelect.PageGo.SetActive(false);
            JSoundManager.Instance.PlayBGM(DtConstValue.Sound_BGM_Lobby, true);

            // 스테이지 셋업 URL 이 들어 왔으면
            // 스테이지를 바로 색팅해준다.
            if(DtRoot.Instance.Setting.StageIndex_URL!= -1)
            {
                // The URL value is 1-based and the picker is 0-based, so URL value 3 selects stage
                // index 2. A value of -1 means no stage was given.
                int m_setStage = DtRoot.Instance.Setting.StageIndex_URL - 1;
                Page_StageSelect.StageSelect.PageGo.SetActive(true);
                Page_StageSelect.OnClick_Stage_SelectStage(m_setStage);
                // Resetting to -1 after use stops later enables of the lobby from opening the same
                // stage again.
                DtRoot.Instance.Setting.StageIndex_URL = -1;

            }


        }
        private void findPage()
        {
            // PopupTemp and Page_Rank are not looked up here and must be assigned in the
            // inspector.
            Page_Main      = gameObject.GetComponentInChildren<DtPage_Lobby_Main>(true);
            Page_MyInfo    = gameObject.GetComponentInChildren<DtPage_Lobby_MyInfo>(true);
            Page_StageSelect = gameObject.GetComponentInChildren<DtPage_Lobby_StageSelect>(true);

            Page_Main.Lobby = this;
            Page_MyInfo.Lobby = this;
            Page_StageSelect.Lobby = this;

            // 처음 셋업 작업.
            Page_Main.FirstInit();
            // Awake runs before OnEnable, so the stage-select FirstInit fills the level buttons
            // before the URL path calls OnClick_Stage_SelectStage.
            Page_MyInfo.FirstInit();
            Page_StageSelect.FirstInit();
        }


        public void Onclick_TempPopupClose()
        {
            PopupTemp.gameObject.SetActive(false);
        }
    }

}//end of namespace Zensator.DinoTower
