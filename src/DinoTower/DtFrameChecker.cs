/*
 * Draws a smoothed frames-per-second readout in the top-left corner with IMGUI. Update keeps a
 * running average of frame time, and OnGUI turns it into a whole-number fps label each GUI pass.
 */
using UnityEngine;

namespace Zensator.DinoTower
{
    public class DtFrameChecker : MonoBehaviour
    {
        public int FrameFontSize = 50;
        public Color FrameFontColor = Color.red;

        private float deltaTime = 0.0f;

        private void Update()
        {
            // Exponential moving average with weight 0.1, e.g. an average of 0.020 and a frame of
            // 0.030 gives 0.021.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        }

        private void OnGUI()
        {
            int w = Screen.width, h = Screen.height;

            var style = new GUIStyle();

            // The label rect is 2% of screen height using integer division, e.g. 1080 gives 21
            // pixels.
            Rect rect = new Rect(0, 0, w, h * 2 / 100);
            style.alignment = TextAnchor.UpperLeft;
            style.fontSize = h * 2 / 100;
            style.fontSize = FrameFontSize;

            Color color = new Color(FrameFontColor.r, FrameFontColor.g, FrameFontColor.b, 1.0f);

            style.normal.textColor = color;

            // The readout is the inverse of the averaged frame time, e.g. 0.020 s gives 50 fps
            // before truncation to int.
            float fps = 1.0f / deltaTime;
            string text = string.Format("  [ {0} fps ] ", (int)fps);
            GUI.Label(rect, text, style);
        }
    }
}
