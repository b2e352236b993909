/*
 * Membership page of the logo window, holding the sign-up form and the groups of fields for
 * finding an ID or password. The join button checks the eight sign-up fields in a fixed order and
 * logs only the first empty one. When none is empty, it logs approval and hides the form.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
    public class DtPage_Logo_MemberShip : JWindow_base
    {
        [System.Serializable]
        public class NJoinMemberShip
        {
            public GameObject PageGo;
      
            public InputField School;
            public InputField Grade;
            public InputField MyClass;
            public InputField Name;
            public InputField Number;
            public InputField Teacher;
            public InputField ID;
            public InputField PW;
        }

        [System.Serializable]
        public class NFindData
        {
            public GameObject PageGo;
            public GameObject PopupFindIDPWGo;
            public GameObject PopupFindIDSGo;
            public GameObject PopupFindPWSGo;

            public InputField FindID_School;
            public InputField FindID_Name;
            public InputField FindID_Grade;
            public InputField FindID_classNumber;
            public InputField FindID_Number;
            public InputField FindID_Teacher;

            public InputField FindPW_ID;
            public InputField FindPW_School;
            public InputField FindPW_Name;
            public InputField FindPW_Grade;
            public InputField FindPW_Teacher;
        }


        public DtWindow_Logo Logo;
        public NJoinMemberShip JoinMemberShip = new NJoinMemberShip();
        public NFindData FindData = new NFindData();

        public override void OnEnable()
        {
            base.OnEnable();
        }
     
        public override void OnDisable()
        {
            
        }


        public void OnClick_JoinMemberShip_Join()
        {
            // An empty message means every field passed. The first failing check sets the message,
            // and the else-if chain skips the rest. For example, with School and Name both empty,
            // only the school message is logged.
            string message = "";

            // IsNullOrEmpty does not trim, so a field holding only spaces counts as filled.
            if (string.IsNullOrEmpty(JoinMemberShip.School.text))
            {
                message = "학교를 입력하지 않았습니다.";
            }
            else if (string.IsNullOrEmpty(JoinMemberShip.Grade.text))
            {
                message = "학년을 입력하지 않았습니다.";
            }
            else if (string.IsNullOrEmpty(JoinMemberShip.MyClass.text))
            {
                message = "반을 입력하지 않았습니다.";
            }
            else if (string.IsNullOrEmpty(JoinMemberShip.Name.text))
            {
                message = "이름을 입력하지 않았습니다.";
            }
            else if (string.IsNullOrEmpty(JoinMemberShip.Number.text))
            {
                message = "번호를 입력하지 않았습니다.";
            }
            else if (string.IsNullOrEmpty(JoinMemberShip.Teacher.text))
            {
                message = "담임선생님을 입력하지 않았습니다.";
            }
            else if (string.IsNullOrEmpty(JoinMemberShip.ID.text))
            {
                message = "아이디를 입력하지 않았습니다.";
            }
            else if (string.IsNullOrEmpty(JoinMemberShip.PW.text))
            {
                message = "비밀번호 를 입력하지 않았습니다.";
            }

            // A failure is only logged through DtLogger. The form stays open and keeps its input.
            if (!string.IsNullOrEmpty(message))
            {
                DtLogger.Write_GameLogic(message);
                return;
            }

            // 조건 합격
            DtLogger.Write_GameLogic("가입승인");
            // On success the form is hidden but its fields are not cleared, so reopening it shows
            // the same input.
            JoinMemberShip.PageGo.SetActive(false);


        }

        /// <summary>
        /// Closes the form without checking or clearing its fields.
        /// </summary>
        public void OnClick_JoinMemberShip_BackLogIn()
        {
            JoinMemberShip.PageGo.SetActive(false);
        }

    }

}//end of namespace Zensator.DinoTower
