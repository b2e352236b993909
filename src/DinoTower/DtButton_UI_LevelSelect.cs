/*
 * Drives a level-select button with the same image-swap scheme as the plain UI button, for one
 * stage. FirstInit must run before anything else: it finds the child images and text by name,
 * fixes the Button colors and records the text colors. Init can then run any number of times to
 * pick the stage's sprite set and reset to the normal state. The pointer handlers dereference the
 * images and text directly, so all four named children must exist before they are called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
	public class DtButton_UI_LevelSelect : MonoBehaviour
	{
		public int StageIndex;

		public Button TargetButton;
        public Image NormalImage;
        public Image PressImage;
        public Image HoverImage;
        public Text ButtonText;
        public Color TextNormalColor;
        public Color TextPressColor;

        protected string Name_NormalImage = "Img_Normal";
        protected string Name_PressImage = "Img_Press";
        protected string Name_HoverImage = "Img_Hover";
        protected string Name_ButtonText = "Bt_Text";

        public virtual void FirstInit()
        {
            // -1 marks the button as not yet bound to a stage. Init replaces it.
            StageIndex = -1;
            //  타겟 버튼 컬러값 변경
            TargetButton = gameObject.GetComponent<Button>();
            ColorBlock colorBlock = new ColorBlock();
            colorBlock.colorMultiplier = 1f;
            colorBlock.fadeDuration = 0.1f;
            colorBlock.normalColor = Color.white;
            colorBlock.highlightedColor = Color.white;
            colorBlock.pressedColor = Color.white;
            colorBlock.disabledColor = Color.white;
            colorBlock.selectedColor = Color.white;

            TargetButton.colors = colorBlock;

            // This searches gameObject instead of TargetButton.gameObject. It is the same root,
            // since TargetButton was fetched from this object.
            Transform[] childrenArray = gameObject.GetComponentsInChildren<Transform>(true);
            foreach (Transform child in childrenArray)
            {
                if (child.name == Name_NormalImage)
                {
                    NormalImage = child.GetComponent<Image>();
                }
                else if (child.name == Name_PressImage)
                {
                    PressImage = child.GetComponent<Image>();
                }
                else if (child.name == Name_HoverImage)
                {
                    HoverImage = child.GetComponent<Image>();
                }
                else if (child.name == Name_ButtonText)
                {
                    ButtonText = child.GetComponent<Text>();
                }
            }
            TargetButton.targetGraphic = NormalImage;
            NormalImage.gameObject.SetActive(true);
            PressImage.gameObject.SetActive(false);
            HoverImage.gameObject.SetActive(false);

            // The text colors are read after the lookup, so ButtonText must already be found. The
            // press color is 80% of the RGB with alpha kept.
            TextNormalColor = ButtonText.color;
            TextPressColor = ButtonText.color*new Vector4(0.8f,0.8f,0.8f,1f);

            ButtonText.gameObject.SetActive(true);
            ButtonText.color = TextNormalColor;
		}

        //스프라이트 이미지변경
        public virtual void Init(int stageIndex, DtPage_Lobby_StageSelect stageSelect)
        {
            StageIndex = stageIndex;

            // Stage indices map in pairs: 0–1 forest, 2–3 desert, 4–5 ice. Any other index keeps
            // whatever sprites the images already hold. The normal and press images get the same
            // sprite, so a press shows mainly through the hover overlay and the darker text.
            if (stageIndex == 0 || stageIndex == 1)
            {
                NormalImage.sprite = stageSelect.LevelSelect.Sprite_ForestStageButton;
                PressImage.sprite = stageSelect.LevelSelect.Sprite_ForestStageButton;
                HoverImage.sprite = stageSelect.LevelSelect.Sprite_ForestStageButtonHover;
            }
            else if (stageIndex == 2 || stageIndex == 3)
            {
                NormalImage.sprite = stageSelect.LevelSelect.Sprite_DesertStageButton;
                PressImage.sprite = stageSelect.LevelSelect.Sprite_DesertStageButton;
                HoverImage.sprite = stageSelect.LevelSelect.Sprite_DesertStageButtonHover;
            }
            else if (stageIndex == 4 || stageIndex == 5)
            {
                NormalImage.sprite = stageSelect.LevelSelect.Sprite_IceStageButton;
                PressImage.sprite = stageSelect.LevelSelect.Sprite_IceStageButton;
                HoverImage.sprite = stageSelect.LevelSelect.Sprite_IceStageButtonHover;
            }
            // After the sprite swap the button is forced back to its normal look and the
            // StageIndex is kept for later use.
            TargetButton.targetGraphic = NormalImage;

            ButtonText.gameObject.SetActive(true);
            ButtonText.color = TextNormalColor;
            NormalImage.gameObject.SetActive(true);
            PressImage.gameObject.SetActive(false);
            HoverImage.gameObject.SetActive(false);
        }

        public virtual void OnEvent_PointerEnter()
        {
            NormalImage.gameObject.SetActive(true);
            TargetButton.targetGraphic = NormalImage;
            PressImage.gameObject.SetActive(false);
            // Only HoverImage is null-guarded here. The other children are assumed present because
            // FirstInit used them without checks.
            HoverImage?.gameObject.SetActive(true);
            ButtonText.color = TextNormalColor;
        }

        public virtual void OnEvent_PointerDown()
        {
            PressImage.gameObject.SetActive(true);
            TargetButton.targetGraphic = PressImage;
            NormalImage.gameObject.SetActive(false);
            HoverImage?.gameObject.SetActive(true);
            ButtonText.color = TextPressColor;
        }

        public virtual void OnEvent_PointerExit()
        {
            NormalImage.gameObject.SetActive(true);
            TargetButton.targetGraphic = NormalImage;
            PressImage.gameObject.SetActive(false);
            HoverImage?.gameObject.SetActive(false);
            ButtonText.color = TextNormalColor;
        }

        public virtual void OnEvent_PointerUp()
        {
            // Unlike the plain UI button, this class plays a sound only on release and none on
            // hover.
            JSoundManager.Instance.PlayEffectSync("Button_LevelSelect");
            NormalImage.gameObject.SetActive(true);
            TargetButton.targetGraphic = NormalImage;
            PressImage.gameObject.SetActive(false);
			ButtonText.color = TextNormalColor;
		}
	}
}
