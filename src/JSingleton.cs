using UnityEngine;


namespace Zensator
{
	/// <summary>
	/// Instance is the live T in the scene, found on first use and kept while it lives; null when
	/// the scene holds none.
	/// </summary>
	public class JSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T _instance;

		public static T Instance
		{
			get
			{
				// A destroyed instance compares equal to null, so the scene is searched again.
				if (_instance == null)
					_instance = Object.FindObjectOfType<T>();

				return _instance;
			}
		}
	}
}
