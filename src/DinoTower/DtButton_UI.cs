/*
 * Shows a uGUI Button's normal, pressed and hover states by switching child images on and off, not
 * by tinting with the Button's colors. Awake finds the child Images and Text by fixed names and
 * records two text colors. It then puts the button in its normal state, and OnEnable restores that
 * state each time the object is enabled. The four pointer handlers switch which image is visible,
 * move the Button's targetGraphic to it and swap the text color. Enter and Up also play a sound.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
	public class DtButton_UI : MonoBehaviour
	{
		public Button TargetButton;
		public Image NormalImage;
		public Image PressImage;
		public Image HoverImage;
		public Text ButtonText;
		public Color TextNormalColor;
		public Color TextPressColor;

		protected string Name_NormalImage	= "Img_Normal";
		protected string Name_PressImage	= "Img_Press";
		protected string Name_HoverImage	= "Img_Hover";
		protected string Name_ButtonText	= "Bt_Text"	;

		public virtual void Awake()
		{
			//  타겟 버튼 컬러값 변경
			TargetButton = GetComponent<Button>();
			// Every ColorBlock entry is white with a multiplier of 1, so the Button's own
			// transition leaves the images unchanged and only the child objects carry the visual
			// state.
			ColorBlock colorBlock = new ColorBlock();
			colorBlock.colorMultiplier = 1f;
			colorBlock.fadeDuration = 0.1f;
			colorBlock.normalColor = Color.white;
			colorBlock.highlightedColor = Color.white;
			colorBlock.pressedColor = Color.white;
			colorBlock.disabledColor = Color.white;
			colorBlock.selectedColor = Color.white;

			TargetButton.colors = colorBlock;

			// Passing true includes inactive children, so images that start hidden are still
			// found. If two children share a name, the later one in hierarchy order overwrites the
			// earlier.
			Transform[] childrenArray = TargetButton.gameObject.GetComponentsInChildren<Transform>(true);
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

			if (null!=ButtonText)
			{
				TextNormalColor = ButtonText.color;
				// Multiplying component by component darkens RGB by 20% and keeps alpha, e.g.
				// white (1,1,1,1) becomes (0.8,0.8,0.8,1).
				TextPressColor = ButtonText.color * new Vector4(0.8f, 0.8f, 0.8f, 1f);
			}

			// The Button raycasts and transitions through targetGraphic, so it follows whichever
			// image is currently visible.
			TargetButton.targetGraphic = NormalImage;
			NormalImage?.gameObject.SetActive(true);
			PressImage?.gameObject.SetActive(false);
			HoverImage?.gameObject.SetActive(false);

			if(null!=ButtonText)
			{
				ButtonText?.gameObject.SetActive(true);
				ButtonText.color = TextNormalColor;
			}
		}

		/// <summary>
		/// Resets to the normal images so a button disabled in the middle of a press does not come
		/// back pressed. On first activation Awake runs before this, so TargetButton is already
		/// assigned.
		/// </summary>
		void OnEnable()
		{
			TargetButton.targetGraphic = NormalImage;
			NormalImage?.gameObject.SetActive(true);
			PressImage?.gameObject.SetActive(false);
			HoverImage?.gameObject.SetActive(false);
		}

		public virtual void OnEvent_PointerEnter()
		{
			JSoundManager.Instance.PlayEffectSync("Button_DefaultButtonHover");
			NormalImage.gameObject.SetActive(true);
			TargetButton.targetGraphic = NormalImage;
			PressImage.gameObject.SetActive(false);

			HoverImage?.gameObject.SetActive(true);

			//  텍스트 색상 변경
			if (null != ButtonText)
			{
				ButtonText.color = TextNormalColor;
			}
		}

		/// <summary>
		/// The hover image stays on while pressed, so down looks like hover plus press.
		/// </summary>
		public virtual void OnEvent_PointerDown()
		{
			PressImage.gameObject.SetActive(true);
			TargetButton.targetGraphic = PressImage;
			NormalImage.gameObject.SetActive(false);

			HoverImage?.gameObject.SetActive(true);

			//  텍스트 색상 변경
			if (null != ButtonText)
			{
				ButtonText.color = TextPressColor;
			}
		}

		public virtual void OnEvent_PointerExit()
		{
			NormalImage.gameObject.SetActive(true);
			TargetButton.targetGraphic = NormalImage;
			PressImage.gameObject.SetActive(false);

			HoverImage?.gameObject.SetActive(false);
			//  텍스트 색상 변경

			if (null != ButtonText)
			{
				ButtonText.color = TextNormalColor;
			}
		}

		/// <summary>
		/// HoverImage is left as it was, so the hover look stays until OnEvent_PointerExit turns it
		/// off.
		/// </summary>
		public virtual void OnEvent_PointerUp()
		{
			JSoundManager.Instance.PlayEffectSync("Button_DefaultButtonClick");
			NormalImage.gameObject.SetActive(true);
			TargetButton.targetGraphic = NormalImage;
			PressImage.gameObject.SetActive(false);

			//  텍스트 색상 변경
			if (null != ButtonText)
			{
				ButtonText.color = TextNormalColor;
			}
		}
	}
}
