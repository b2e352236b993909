/*
 * Logo-scene window that owns the main, login and membership pages. Awake finds them among its
 * children (inactive ones included) and gives each a back-reference. Each enable activates all
 * three page objects but hides the login, guest and sign-up panels, so only the main page content
 * is visible, then starts the logo music.
 */
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtWindow_Logo : JWindow_base
    {
        public DtPage_Logo_Main Page_Main;
        public DtPage_Logo_LogIn Page_LogIn;
        public DtPage_Logo_MemberShip Page_MemberShip;

        public override void Awake()
        {
            base.Awake();

            findPage();
        }


        public override void OnEnable()
        {
            Page_Main.gameObject.SetActive(true);
            Page_LogIn.gameObject.SetActive(true);
            Page_MemberShip.gameObject.SetActive(true);

            Page_LogIn.LogIn.PageGo.SetActive(false);
            Page_LogIn.GuestLogIn.PageGo.SetActive(false);
            Page_MemberShip.JoinMemberShip.PageGo.SetActive(false);

            JSoundManager.Instance.PlayBGM(DtConstValue.Sound_BGM_Logo, true);
            // The mute state from the saved setting is applied after the music starts, so a muted
            // setting also silences the new track.
            JSoundManager.Instance.MuteSound(DtRoot.Instance.Setting.MuteSound);
        }

        private void findPage()
        {
            Page_Main = gameObject.GetComponentInChildren<DtPage_Logo_Main>(true);
            Page_Main.Logo = this;
            Page_LogIn = gameObject.GetComponentInChildren<DtPage_Logo_LogIn>(true);
            Page_LogIn.Logo = this;
            Page_MemberShip = gameObject.GetComponentInChildren<DtPage_Logo_MemberShip>(true);
            Page_MemberShip.Logo = this;
        }

    }

}//end of namespace Zensator.DinoTower
