/*
 * Logo main page. The login button shows the account-login panel of the sibling login page and
 * hides its guest panel, and the exit button quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
    public class DtPage_Logo_Main : JWindow_base
    {
        public DtWindow_Logo Logo;
        public override void OnEnable()
        {
            base.OnEnable();
        }



        public void OnClick_OpenLogIn()
        {
            Logo.Page_LogIn.LogIn.PageGo.SetActive(true);
            Logo.Page_LogIn.GuestLogIn.PageGo.SetActive(false);
        }

        public void OnClick_ExitGame()
        {
            Application.Quit();
        }

    }

}//end of namespace Zensator.DinoTower
