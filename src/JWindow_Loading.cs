/*
 * Shows a loading bar: OnEnable resets it to zero, and SetProgress takes a fraction that is
 * multiplied by 100 for the label, so 0.456 prints "46 %".
 */
using UnityEngine;
using UnityEngine.UI;


namespace Zensator
{
	public class JWindow_Loading : JWindow_base
	{
		public static JWindow_Loading Instance;

		public Slider LoadingSlider;
		public Text LoadingPercent;

		public override void Awake()
		{
			base.Awake();

			Instance = this;
		}

		public override void OnEnable()
		{
			LoadingSlider.value = 0.0f;
			LoadingPercent.text = "0 %";
		}

		public void SetProgress(float progress)
		{
			LoadingSlider.value = progress;
			LoadingPercent.text = string.Format("{0:0} %", progress * 100.0f);
		}
	}
}
