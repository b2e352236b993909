/*
 * A construct-menu entry that shows one defender's icon and buy cost, and forwards a click to the
 * stage input handler. The window sets MyIndex just after instantiating the button, and Start
 * reads it later to look up the defender and fill the icon and price.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
	public class DtConstructButton : MonoBehaviour
    {
        public DtWindow_ConstructMenu MyWindow;

        public int MyIndex = -1;

        public Image Icon;
        public Text Text_Cost;

        private int _cost;

        public void Start()
        {
            initButton();
        }

        private void Update()
        {

        }

        public void initButton()
        {
            // MyIndex must be valid by Start. The window assigns it right after Instantiate,
            // before Start runs, so the lookup uses the real slot.
            DtDataInfo_Defender dinfo = DtDataInfoManager.FindDefender(DtRoot.Instance.StageUserInput.FindConstructDefenderInfo(MyIndex).DefenderKey);
            Icon.sprite = DtPrefabManager.Instance.NewSpriteIcon(dinfo.IconPath);

            // GetComponentInChildren returns the first Text found, which is not necessarily
            // Text_Cost.
            Text text = GetComponentInChildren<Text>();
            _cost = dinfo.CostBuy;
            text.text = _cost.ToString();
            text.resizeTextForBestFit = false;
        }

        public void OnClick_Menu()
        {
            int index = MyIndex;
            JLogger.ColorWrite(eLogColor.GREEN, "건설 메뉴 : {0}", index);
            // The index goes out unchanged; its meaning is defined by OnMenu_Construct.
            DtRoot.Instance.StageUserInput.OnMenu_Construct(index);
            JSoundManager.Instance.PlayEffectSync("Button_TowerCreate");
        }
    }
}
