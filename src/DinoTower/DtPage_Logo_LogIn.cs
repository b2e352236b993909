/*
 * Login page of the logo window, with an account-login panel and a guest-login panel. Both enter
 * paths await the switch to the lobby scene and only then close this window. The guest path fills
 * UserData with fixed values before switching.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
    public class DtPage_Logo_LogIn : JWindow_base
    {
        [System.Serializable]
        public class NLogIn
        {
            public GameObject PageGo;

          
            public InputField ID;
            public InputField PW;
        }

        [System.Serializable]
        public class NGuestLogIn
        {
            public GameObject PageGo;
       
            public Dropdown SelectGrade;
        }

       
        public DtWindow_Logo Logo;
        public NLogIn LogIn = new NLogIn();
        public NGuestLogIn GuestLogIn = new NGuestLogIn();
      
        public override void OnEnable()
        {
            base.OnEnable();          
        }
        public override void OnDisable()
        {
            
        }
       
        public async void OnClick_LogIn_Enter()
        {
            // Close runs only after the awaited scene change, so this window stays up until the
            // lobby has loaded.
            JLogger.ColorWrite(eLogColor.BLUE, "로비 이동");
            await JSceneManager.Instance.ChangeScene(
                               DtRoot.Instance.GetSceneName(DtRoot.eSceneState.Lobby));

            Close();
        }

        /// <summary>
        /// Hides both panels, which leaves only the logo main page showing.
        /// </summary>
        public void OnClick_LogIn_BackMainPage()
        {
            LogIn.PageGo.SetActive(false);
            GuestLogIn.PageGo.SetActive(false);
        }

        public void OnClick_LogIn_OpenJoinMembership()
        {
            Logo.Page_MemberShip.JoinMemberShip.PageGo.SetActive(true);
        }

        public void OnClick_LogIn_OpenFindUserData()
        {

        }

        public void OnClick_LogIn_OpenGuestLogIn()
        {
            GuestLogIn.PageGo.SetActive(true);
        }


        public async void OnClick_GuestLogIn_Enter()
        {
            // Login starts only when the player is not already logged in. It is not awaited here,
            // so the scene change below does not wait for it.
            if (!NetworkManager.isLogin)
                NetworkManager.Login();

            // 게스트 로그인 불러오기
            int m_gradeIndex = -1;

            // The grade of -1 marks it as not chosen, so DtPage_Lobby_Main shows its grade
            // selector when the lobby opens.
            DtRoot.Instance.UserData.VirtualDataInit(
            "샘플 학교",
             m_gradeIndex,
            6,
            "홍길동",
           22,
           "김교사",
           999999,

           100
           );

            await JSceneManager.Instance.ChangeScene(
                               DtRoot.Instance.GetSceneName(DtRoot.eSceneState.Lobby));

            Close();
        }

        public void OnClick_GuestLogIn_BackLogIn()
        {
            GuestLogIn.PageGo.SetActive(false);
        }
    }

}//end of namespace Zensator.DinoTower
