/*
 * Holds the face and shadow images of one sprite letter used by the HUD number popups.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
    public class DtUIFontLetter : MonoBehaviour
    {
        public Image Letter;
        public Image Shadow;
    }
}
