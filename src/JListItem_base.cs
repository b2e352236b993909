using UnityEngine;


namespace Zensator
{
	/// <summary>
	/// Base of the list items that JWindow_base's list helpers create and find.
	/// </summary>
	public class JListItem_base : MonoBehaviour
	{
	}
}
