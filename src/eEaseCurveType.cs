namespace Zensator
{

	/// <summary>
	/// Curves for JUtil.GetEaseCurveValue.
	/// </summary>
	public enum eEaseCurveType
	{
		EaseInCubic,
		EaseInOutCubic,
		EaseInOutQuart,
		EaseInOutSine,
	}

}
