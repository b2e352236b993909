/*
 * Drives one answer button of a quiz, for either an O/X question or a four-choice question, by
 * switching which child images are active rather than tinting them. Initialize must run first: it
 * finds the child images and text by exact object name, records the text colours and puts
 * everything in a neutral state. SetButton then stores the answer value and type, and the pointer
 * handlers read them to choose between the O/X picture and the text label. CheckAnswer overlays
 * the right or wrong mark. All members share the Part references and the Data fields, so SetButton
 * has to come before the pointer handlers for each new question.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower {

    public class DtButton_UI_QuestAnswer : MonoBehaviour {
        public NData Data = new NData();
        public NFindName FindName = new NFindName();
        public NProduction Production = new NProduction();
        public NParts Part = new NParts();

        /// <summary>
        /// Every child named in FindName has to exist under this object, because the lines after
        /// the search call SetActive on each reference without a null check.
        /// </summary>
        public void Initialize() {
            Part.TargetButton = GetComponent<Button>();
            Part.MyRt = Part.TargetButton.gameObject.GetComponent<RectTransform>();

            ColorBlock TmpColorBlock;
            // All states are white with multiplier 1, so the Button's own colour transitions never
            // tint anything; the visible state comes only from which child image is active.
            TmpColorBlock = new ColorBlock() {
                colorMultiplier = 1f,
                fadeDuration = 0.1f,
                normalColor = Color.white,
                highlightedColor = Color.white,
                pressedColor = Color.white,
                disabledColor = Color.white,
                selectedColor = Color.white
            };
            Part.TargetButton.colors = TmpColorBlock;

            // Passing true includes inactive children, which matters because most of these images
            // start hidden. The search also covers the button object itself, and if two children
            // share a name the later one in the list wins.
            Transform[] AllObjects = Part.TargetButton.gameObject.GetComponentsInChildren<Transform>(true);
            foreach (var findObj in AllObjects) {
                if (findObj.name == FindName.ButtonText) {
                    Part.ButtonText = findObj.GetComponent<Text>();
                } else if (findObj.name == FindName.LoadingImage) {
                    Part.LoadingImage = findObj.GetComponent<Image>();
                } else if (findObj.name == FindName.NormalImage) {
                    Part.NormalImage = findObj.GetComponent<Image>();
                } else if (findObj.name == FindName.PressImage) {
                    Part.PressImage = findObj.GetComponent<Image>();
                } else if (findObj.name == FindName.HoverImage) {
                    Part.HoverImage = findObj.GetComponent<Image>();
                } else if (findObj.name == FindName.OImage) {
                    Part.OImage = findObj.GetComponent<Image>();
                } else if (findObj.name == FindName.OPressImage) {
                    Part.OImage_Press = findObj.GetComponent<Image>();
                } else if (findObj.name == FindName.XImage) {
                    Part.XImage = findObj.GetComponent<Image>();
                } else if (findObj.name == FindName.XPressImage) {
                    Part.XImage_Press = findObj.GetComponent<Image>();
                } else if (findObj.name == FindName.CollectImage) {
                    Part.CollectImage = findObj.GetComponent<Image>();
                } else if (findObj.name == FindName.WrongImage) {
                    Part.WrongImage = findObj.GetComponent<Image>();
                }
            }

            Production.TextNormalColor = Part.ButtonText.color;
            // Colour multiplication is per channel, so the pressed text keeps its alpha and loses
            // a fifth of each colour channel; white text, for example, becomes (0.8, 0.8, 0.8, 1).
            Production.TextPressColor = Part.ButtonText.color * new Vector4(0.8f, 0.8f, 0.8f, 1f);

            Part.TargetButton.targetGraphic = Part.NormalImage;
            Part.NormalImage.gameObject.SetActive(true);

            // The loading image starts visible and stays so until the first pointer event hides
            // it.
            Part.LoadingImage.gameObject.SetActive(true);
            Part.PressImage.gameObject.SetActive(false);
            Part.HoverImage.gameObject.SetActive(false);
            Part.OImage.gameObject.SetActive(false);
            Part.OImage_Press.gameObject.SetActive(false);
            Part.XImage.gameObject.SetActive(false);
            Part.XImage_Press.gameObject.SetActive(false);
            Part.CollectImage.gameObject.SetActive(false);
            Part.WrongImage.gameObject.SetActive(false);

            Part.ButtonText.gameObject.SetActive(true);
            Part.ButtonText.color = Production.TextNormalColor;
            Part.ButtonText.text = "";

            // A zero size delta makes the button fill exactly the span of its anchors.
            RectTransform tmpRt = Part.MyRt;
            tmpRt.anchoredPosition = Vector2.zero;
            tmpRt.localScale = Vector3.one;
            tmpRt.sizeDelta = Vector2.zero;
        }

        /// <summary>
        /// Data.Index must already hold this button's slot, 0 or 1 for OX and 0 to 3 for Pick4,
        /// since it indexes the position arrays.
        /// </summary>
        public void SetButton(string value, eQuestType type) {
            Data.ButtonType = type;
            Data.TextValue = value;
            // Marks from a previous question are cleared here so that a reused button starts
            // without a right or wrong overlay.
            Part.ButtonText.text = "";

            Part.OImage.gameObject.SetActive(false);
            Part.OImage_Press.gameObject.SetActive(false);
            Part.XImage.gameObject.SetActive(false);
            Part.XImage_Press.gameObject.SetActive(false);
            Part.CollectImage.gameObject.SetActive(false);
            Part.WrongImage.gameObject.SetActive(false);

            if (Data.ButtonType == eQuestType.OX) {
                Part.ButtonText.gameObject.SetActive(false);
                // Only the exact strings "O" and "X" pick images. Any other value leaves
                // TextValueImage and TextValuePressImage as an earlier call set them, or null on
                // first use, which the pointer handlers tolerate through their null-conditional
                // calls.
                if (value == "O") {
                    Part.TextValueImage = Part.OImage;
                    Part.TextValuePressImage = Part.OImage_Press;
                } else if (value == "X") {
                    Part.TextValueImage = Part.XImage;
                    Part.TextValuePressImage = Part.XImage_Press;
                }

                Data.MySize = Production.OX_Size;
                Data.MyPosition = Production.OX_Pos[Data.Index];


                RectTransform loadingRT = Part.LoadingImage.gameObject.GetComponent<RectTransform>();
                // The Vector4 is read as left, top, right and bottom insets: offsetMin takes x and
                // w, offsetMax takes the negated z and y. With OX_LoadingSize (140, 20, 140, 20)
                // the loading image is inset 140 on each side and 20 at top and bottom.
                loadingRT.offsetMin = new Vector2(Production.OX_LoadingSize.x, Production.OX_LoadingSize.w);
                loadingRT.offsetMax = new Vector2(-Production.OX_LoadingSize.z, -Production.OX_LoadingSize.y);

            } else if (Data.ButtonType == eQuestType.Pick4) {
                Part.ButtonText.gameObject.SetActive(true);
                
                Data.MySize = Production.Pick4_Size;
                Data.MyPosition = Production.Pick_Pos[Data.Index];

                RectTransform loadingRT = Part.LoadingImage.gameObject.GetComponent<RectTransform>();
                // With Pick_LoadingSize (140, -5, 140, 0) the negated top value becomes +5, so the
                // loading image reaches 5 units above the button's top edge and sits flush with
                // its bottom.
                loadingRT.offsetMin = new Vector2(Production.Pick_LoadingSize.x, Production.Pick_LoadingSize.w);
                loadingRT.offsetMax = new Vector2(-Production.Pick_LoadingSize.z, -Production.Pick_LoadingSize.y);
            }

            Part.MyRt.sizeDelta = Vector2.zero;
            Part.MyRt.anchoredPosition = Vector2.zero;

            // Shown again for every new question; any pointer handler hides it.
            Part.LoadingImage.gameObject.SetActive(true);
        }
        /// <summary>
        /// Exactly one of the two marks ends up visible, and neither is cleared again until the
        /// next SetButton.
        /// </summary>
        public void CheckAnswer(bool check) {
            if(check) {
                Part.CollectImage.gameObject.SetActive(true);
                Part.WrongImage.gameObject.SetActive(false);
            } else {
                Part.CollectImage.gameObject.SetActive(false);
                Part.WrongImage.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Plays the hover sound, then shows the normal image with the hover overlay on top. For OX
        /// the value picture stays visible; for Pick4 the text label is shown in its normal colour
        /// and any value picture is hidden.
        /// </summary>
        public virtual void OnEvent_PointerEnter() {
            JSoundManager.Instance.PlayEffectSync("Button_DefaultButtonHover");

            Part.NormalImage.gameObject.SetActive(true);
            Part.TargetButton.targetGraphic = Part.NormalImage;
            Part.HoverImage.gameObject.SetActive(true);
            Part.PressImage.gameObject.SetActive(false);
            Part.TextValuePressImage?.gameObject.SetActive(false);
            Part.LoadingImage.gameObject.SetActive(false);

            if (Data.ButtonType == eQuestType.OX) {
                Part.TextValueImage?.gameObject.SetActive(true);
            } else if (Data.ButtonType == eQuestType.Pick4) {
                Part.ButtonText.gameObject.SetActive(true);
                Part.TextValueImage?.gameObject.SetActive(false);
                Part.ButtonText.color = Production.TextNormalColor;
            }
        }
        /// <summary>
        /// Keeps the hover overlay on and swaps the normal image for the pressed one, also making
        /// it the Button's target graphic. OX shows the pressed variant of the value picture, and
        /// Pick4 dims the label to TextPressColor.
        /// </summary>
        public virtual void OnEvent_PointerDown() {
            Part.PressImage.gameObject.SetActive(true);
            Part.TargetButton.targetGraphic = Part.PressImage;
            Part.HoverImage.gameObject.SetActive(true);
            Part.LoadingImage.gameObject.SetActive(false);
            Part.NormalImage.gameObject.SetActive(false);
            Part.TextValueImage?.gameObject.SetActive(false);

            if (Data.ButtonType == eQuestType.OX) {
                Part.TextValuePressImage?.gameObject.SetActive(true);
            } else if (Data.ButtonType == eQuestType.Pick4) {
                Part.ButtonText.gameObject.SetActive(true);
                Part.TextValuePressImage?.gameObject.SetActive(false);
                Part.ButtonText.color = Production.TextPressColor;
            }
        }
        /// <summary>
        /// Gives the same visual state as pointer enter, except that the hover overlay is turned
        /// off and no sound plays.
        /// </summary>
        public virtual void OnEvent_PointerExit() {
            Part.NormalImage.gameObject.SetActive(true);
            Part.TargetButton.targetGraphic = Part.NormalImage;
            Part.HoverImage.gameObject.SetActive(false);
            Part.PressImage.gameObject.SetActive(false);
            Part.TextValuePressImage?.gameObject.SetActive(false);
            Part.LoadingImage.gameObject.SetActive(false);

            if (Data.ButtonType == eQuestType.OX) {
                Part.TextValueImage?.gameObject.SetActive(true);
            } else if (Data.ButtonType == eQuestType.Pick4) {
                Part.TextValueImage?.gameObject.SetActive(false);
                Part.ButtonText.gameObject.SetActive(true);
                Part.ButtonText.color = Production.TextNormalColor;
            }
        }
        /// <summary>
        /// Returns to the normal image but leaves the hover overlay untouched, so after a release
        /// over the button it stays highlighted until the pointer leaves.
        /// </summary>
        public virtual void OnEvent_PointerUp() {
            Part.NormalImage.gameObject.SetActive(true);
            Part.TargetButton.targetGraphic = Part.NormalImage;
            Part.PressImage.gameObject.SetActive(false);
            Part.TextValuePressImage?.gameObject.SetActive(false);
            Part.LoadingImage.gameObject.SetActive(false);

            if (Data.ButtonType == eQuestType.OX) {
                Part.TextValueImage?.gameObject.SetActive(true);
            } else if (Data.ButtonType == eQuestType.Pick4) {
                Part.TextValueImage?.gameObject.SetActive(false);
                Part.ButtonText.gameObject.SetActive(true);
                Part.ButtonText.color = Production.TextNormalColor;
            }
        }


        /// <summary>
        /// Each value must equal a child object's name exactly for Initialize to find it.
        /// </summary>
        public class NFindName {
            public string NormalImage = "Img_Normal";
            public string PressImage = "Img_Press";
            public string HoverImage = "Img_Hover";
            public string OImage = "Img_O";
            public string OPressImage = "Img_OPress";
            public string XImage = "Img_X";
            public string XPressImage = "Img_XPress";
            public string LoadingImage = "Img_Loading";
            public string CollectImage = "Img_Collect";
            public string WrongImage = "Img_Wrong";
            public string ButtonText = "Bt_Text";
        }


        [System.Serializable]
        public class NProduction {
            public Color TextNormalColor;
            public Color TextPressColor;

            /// <summary>
            /// Sizes and positions are in canvas units. Pick_Pos lists the four slots as top-left,
            /// top-right, bottom-left and bottom-right around the centre, and OX_Pos lists the left
            /// and right slots.
            /// </summary>
            public Vector2 Pick4_Size = new Vector2(380f, 80f);
            public Vector2 OX_Size = new Vector2(380f, 130f);
            public Vector2[] Pick_Pos = new Vector2[] { new Vector2(-202.5f, 50f), new Vector2(202.5f, 50f), new Vector2(-202.5f, -50f), new Vector2(202.5f, -50f) };
            public Vector2[] OX_Pos = new Vector2[] { new Vector2(-202.5f, 0f), new Vector2(202.5f, 0f) };
            public Vector4 Pick_LoadingSize = new Vector4(140f, -5f, 140f, 0f);
            public Vector4 OX_LoadingSize = new Vector4(140f, 20f, 140f, 20f);
        }

        [System.Serializable]
        public class NData {
            public string TextValue;
            public eQuestType ButtonType;
            public Vector2 MySize;
            public Vector2 MyPosition;
            /// <summary>
            /// A value of -1 means no slot has been assigned yet; the owner sets it before calling
            /// SetButton.
            /// </summary>
            public int Index = -1;
        }
        [System.Serializable]
        public class NParts {
            public RectTransform MyRt;
            public Button TargetButton;

            public Image NormalImage;
            public Image PressImage;
            public Image HoverImage;

            public Image OImage;
            public Image OImage_Press;

            public Image XImage;
            public Image XImage_Press;

            /// <summary>
            /// These point at whichever O or X images SetButton last picked, and the pointer
            /// handlers switch them instead of the four O/X images directly.
            /// </summary>
            public Image TextValueImage;
            public Image TextValuePressImage;

            public Image LoadingImage;
            public Image CollectImage;
            public Image WrongImage;

            public Text ButtonText;
        }
    }
}
