/*
 * Main lobby page. It asks the player for a grade when none is stored, opens the stage picker or
 * the shared temporary popup, and can go back to the logo scene. The grade prompt is checked from
 * FirstInit, which the lobby window calls during setup, and again on every enable. It reappears
 * whenever Grade has been reset to zero or below.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
    public class DtPage_Lobby_Main : JWindow_base
    {
        public DtWindow_Lobby Lobby;
        public GameObject PageGo;
        public GameObject SelectGrade;

        public override void Awake()
        {
            // Caches the page root. OnEnable and FirstInit assign it again, so it is set whichever
            // of them runs first.
            PageGo = this.gameObject;
        }

        public override void OnEnable()
        {
            PageGo = this.gameObject;

           
           
            // A grade of zero or below means none has been chosen yet, such as the -1 written by
            // OnClick_LobbyMain_BackLogo or by guest login.
            if (DtRoot.Instance.UserData.Grade <=0)
            {
             
                if (SelectGrade != null)
                {
                    SelectGrade.SetActive(true);
                }
            }   
        }

        // 로비 처음 셋업 작업 수동 진행
        public void FirstInit()
        {
            PageGo = this.gameObject;
          

            if (DtRoot.Instance.UserData.Grade <= 0)
            {
              
                if (SelectGrade != null)
                {
                    SelectGrade.SetActive(true);
                }
            }
        }

        public void OnClick_LobbyMain_OpenStageSelect()
        {
            Lobby.Page_StageSelect.StageSelect.PageGo.SetActive(true);
        }
        /// <summary>
        /// The rank and my-info buttons both open the same temporary popup, which the lobby window
        /// closes through Onclick_TempPopupClose.
        /// </summary>
        public void OnClick_LobbyMain_OpenRank()
        {
            Lobby.PopupTemp.gameObject.SetActive(true);
        }

        public void OnClick_LobbyMain_OpenMyInfo()
        {
            Lobby.PopupTemp.gameObject.SetActive(true);
        }

        public void OnClick_SelectGrade()
        {
            // Dropdown indices map to grades offset by 3: index 0 gives grade 3, and index 3 gives
            // grade 6.
            int m_select = SelectGrade.GetComponentInChildren<Dropdown>().value + 3;

            DtRoot.Instance.UserData.Grade = m_select;
            //  출력
            DtLogger.Write_NOTICE(string.Format("학년 선택 : {0}학년", m_select)
                ); 
            SelectGrade.SetActive(false);
        }

        public void OnClick_LobbyMain_ExitGame()
        {
            Application.OpenURL("about:blank");
        }
        /// <summary>
        /// Grade is cleared to -1 before the scene change so the grade prompt shows on the next
        /// lobby visit. The lobby window is closed only after the awaited scene change completes.
        /// </summary>
        public async void OnClick_LobbyMain_BackLogo()
        {
            DtRoot.Instance.UserData.Grade = -1;
            await JSceneManager.Instance.ChangeScene(
                DtRoot.Instance.GetSceneName(DtRoot.eSceneState.Logo)
              );
            JSingleton<DtWindowManager>.Instance.CloseUI(eUIType.Window_Lobby);
        }



    }

}//end of namespace Zensator.DinoTower
