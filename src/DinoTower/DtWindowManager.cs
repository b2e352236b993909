/*
 * Singleton that holds the game's UI canvases, its windows and its full-screen overlay images.
 * Groups filled in the inspector hold the references, and read-only properties forward to them.
 * Awake checks the canvases, caches their RectTransforms and hides the overlays. OpenUI and
 * CloseUI toggle a window by eUIType, SetParentCanvas moves a window under one of the canvases,
 * and SetFadeImage drives the fade overlay.
 */
using UnityEngine;
using System;

namespace Zensator.DinoTower
{
    /// <summary>
    /// 게임 내에 사용되는 모든 윈도우들에 대한 컨트롤러 클래스.
    /// </summary>
    public class DtWindowManager : JSingleton<DtWindowManager>
    {
        /// <summary>
        /// Both canvases are set in the inspector. RtMain and RtPost are filled from them in Awake,
        /// so code that reads RtMain, such as the score star effect, needs Awake to have run.
        /// </summary>
        [Serializable]
        public class NCanvas
        {
            public Canvas MainCanvas;
            public Canvas PostCanvas;
            
            public RectTransform RtMain;
            public RectTransform RtPost;
        }
        public NCanvas CanvasUI = new NCanvas();

        /// <summary>
        /// One slot per window. OpenUI and CloseUI reach a slot only through its eUIType case, and
        /// that slot must be assigned.
        /// </summary>
        [Serializable]
        public class NWindows
        {
            public DtWindow_Logo Logo;
            public DtWindow_Lobby Lobby;
            public DtWindow_InGame InGame;
            public DtWindow_Rank Rank;
            public DtWindow_InGameResult GameResult;
            public DtWindow_QuestConfirm QuestConfirm;
            public DtWindow_ConstructMenu ConstructMenu;
            public DtWindow_UpgradeMenu UpgradeMenu;
        }

        public NWindows WindowsUI = new NWindows();

        /// <summary>
        /// Overlay images. Awake hides all three, so each must be assigned whenever both canvases
        /// are.
        /// </summary>
        [Serializable]
        public class NImage
        {
            public UnityEngine.UI.Image FadeInOut;
            public UnityEngine.UI.Image Lock_All;
            public UnityEngine.UI.Image Lock_QuestButtons;
        }
        public NImage WindowImage = new NImage();

        public Canvas MainCanvas { get { return CanvasUI.MainCanvas; } }
        public Canvas PostCanvas { get { return CanvasUI.PostCanvas; } }

        public RectTransform RtMain { get { return CanvasUI.RtMain; } }
        public RectTransform RtPost { get { return CanvasUI.RtPost; } }

        public DtWindow_Logo Logo { get { return WindowsUI.Logo; } }
        public DtWindow_Lobby Lobby { get { return WindowsUI.Lobby; } }
        public DtWindow_InGame InGame { get { return WindowsUI.InGame; } }
        public DtWindow_Rank Rank { get { return WindowsUI.Rank; } }
        public DtWindow_InGameResult GameResult { get { return WindowsUI.GameResult; } }
        public DtWindow_QuestConfirm QuestConfirm { get { return WindowsUI.QuestConfirm; } }
        public DtWindow_ConstructMenu ConstructMenu { get { return WindowsUI.ConstructMenu; } }
        public DtWindow_UpgradeMenu UpgradeMenu { get { return WindowsUI.UpgradeMenu; } }

        void Awake()
        {
            // If either canvas is missing, Awake logs and returns at once. RtMain and RtPost stay
            // as serialized, and the overlay images keep their scene state.
            if ((null == CanvasUI.MainCanvas) || (null == CanvasUI.PostCanvas))
            {
                JLogger.WriteError("캔버스가 셋팅되지 않았습니다.");
                return;
            }

            CanvasUI.RtMain = CanvasUI.MainCanvas.GetComponent<RectTransform>();
            CanvasUI.RtPost = CanvasUI.PostCanvas.GetComponent<RectTransform>();

            WindowImage.FadeInOut.gameObject.SetActive(false);
            WindowImage.Lock_All.gameObject.SetActive(false);
            WindowImage.Lock_QuestButtons.gameObject.SetActive(false);
        }

        /// <summary>
        /// Activates only the window that matches type. GameResult has no case, so it and any other
        /// type without a case change nothing but are still logged as opened.
        /// </summary>
        public void OpenUI(eUIType type)
        {
            switch (type)
            {
                case eUIType.Window_Logo:
                    WindowsUI.Logo.gameObject.SetActive(true);
                    break;

                case eUIType.Window_Lobby:
                    WindowsUI.Lobby.gameObject.SetActive(true);
                    break;

                case eUIType.Window_Rank:
                    WindowsUI.Rank.gameObject.SetActive(true);
                    break;

                case eUIType.Window_InGame:
                    WindowsUI.InGame.gameObject.SetActive(true);
                    break;

                case eUIType.Window_ConstructMenu:
                    WindowsUI.ConstructMenu.gameObject.SetActive(true);
                    break;
                case eUIType.Window_UpgradeMenu:
                    WindowsUI.UpgradeMenu.gameObject.SetActive(true);
                    break;

                case eUIType.Window_QuestConfirm:
                    WindowsUI.QuestConfirm.gameObject.SetActive(true);
                    break;
            }

            JLogger.ColorWrite(eLogColor.GREEN, "[{0}] 열기!", type);
        }

        /// <summary>
        /// Mirrors OpenUI: it deactivates the matching window and logs every call. GameResult and
        /// any type without a case are left untouched.
        /// </summary>
        public void CloseUI(eUIType type)
        {
            switch (type)
            {
                case eUIType.Window_Logo:
                    WindowsUI.Logo.gameObject.SetActive(false);
                    break;

                case eUIType.Window_Lobby:
                    WindowsUI.Lobby.gameObject.SetActive(false);
                    break;

                case eUIType.Window_Rank:
                    WindowsUI.Rank.gameObject.SetActive(false);
                    break;

                case eUIType.Window_InGame:
                    WindowsUI.InGame.gameObject.SetActive(false);
                    break;
                case eUIType.Window_ConstructMenu:
                    WindowsUI.ConstructMenu.gameObject.SetActive(false);
                    break;
                case eUIType.Window_UpgradeMenu:
                    WindowsUI.UpgradeMenu.gameObject.SetActive(false);
                    break;
                case eUIType.Window_QuestConfirm:
                    WindowsUI.QuestConfirm.gameObject.SetActive(false);
                    break;
            }

            JLogger.ColorWrite(eLogColor.GREEN, "[{0}] 닫기!", type);
        }

        public void SetParentCanvas(JWindow_base target, bool mainCanvas = true)
        {
            GameObject go = target.gameObject;

            // Assigning transform.parent keeps the window's world position, rotation and scale, so
            // its local values change under the new canvas.
            if (mainCanvas)
            {
                go.transform.parent = CanvasUI.MainCanvas.transform;
                return;
            }

            go.transform.parent = CanvasUI.PostCanvas.transform;
        }

        public void SetFadeImage(bool active, float alpha)
        {
            // Only the alpha is replaced; the image's RGB stays as set. Activity and alpha are set
            // separately, so active with alpha 0 leaves the image on but fully clear.
            Color c = WindowImage.FadeInOut.color;

            c.a = alpha;

            WindowImage.FadeInOut.color = c;

            WindowImage.FadeInOut.gameObject.SetActive(active);
        }
    }
}
