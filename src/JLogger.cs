using UnityEngine;


namespace Zensator
{
	/// <summary>
	/// Log lines for the engine console, coloured with rich-text tags as DtLogger does.
	/// </summary>
	public static class JLogger
	{
		/// <summary>
		/// format is a string.Format pattern filled from args. CLEAR is the transparent colour.
		/// </summary>
		public static void ColorWrite(eLogColor color, string format, params object[] args)
		{
			string tag = (color == eLogColor.CLEAR) ? "#00000000" : color.ToString().ToLowerInvariant();
			Debug.Log("<color=" + tag + ">" + string.Format(format, args) + "</color>");
		}

		public static void WriteError(string text)
		{
			Debug.LogError("<color=red>" + text + "</color>");
		}
	}
}
