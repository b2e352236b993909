// Stand-in for Unity UI (UnityEngine.UI): the graphics, Image and Text, as plain data.
using UnityEngine;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Text : Graphic
	{
		public string text = "";
		public TextAnchor alignment;
		public bool resizeTextForBestFit;
	}
}
