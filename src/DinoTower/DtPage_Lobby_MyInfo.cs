/*
 * Lobby page showing the user's info. initData copies seven already-formatted strings into their
 * labels, and the close button hides the page root. PageGo is set only in FirstInit, which the
 * lobby window calls from findPage, so FirstInit must run before OnClick_CloseSubStagePopup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
    public class DtPage_Lobby_MyInfo : JWindow_base
    {
        public DtWindow_Lobby Lobby;

        public GameObject PageGo;


        public Text User_School;
        public Text User_Grade;
        public Text User_Name;
        public Text User_Number;
        public Text User_Teacher;
        public Text User_Score;
        public Text User_Stage;


        // 로비 처음 셋업 작업 수동 진행
        public void FirstInit()
        {
            PageGo = this.gameObject;
        }

        /// <summary>
        /// Each value is shown exactly as passed. Numbers such as score or stage must be turned
        /// into text by the caller.
        /// </summary>
        public void initData(string school, string grade, string name , string number , string teacher, string score , string stage)
        {
            User_School.text = school;
            User_Grade.text = grade;
            User_Name.text = name;
            User_Number.text = number;
            User_Teacher.text = teacher;
            User_Score.text = score;
            User_Stage.text = stage;

        }

        public void OnClick_CloseSubStagePopup()
        {
            PageGo.SetActive(false);
        }



    }

}//end of namespace Zensator.DinoTower
