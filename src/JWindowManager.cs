using UnityEngine;


namespace Zensator
{
	/// <summary>
	/// Scene object that closes windows for JWindow_base.Close.
	/// </summary>
	public class JWindowManager : JSingleton<JWindowManager>
	{
		/// <summary>
		/// Deactivates the window, or destroys it when destroy is true.
		/// </summary>
		public void CloseWindow(JWindow_base window, bool destroy)
		{
			if (destroy == true)
				GameObject.Destroy(window.gameObject);
			else
				window.gameObject.SetActive(false);
		}
	}
}
