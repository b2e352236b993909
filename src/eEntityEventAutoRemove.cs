/*
 * Selects an automatic removal trigger for entity events: None, on Disable, or on Destroy.
 */
namespace Zensator
{
	public enum eEntityEventAutoRemove
	{
		None,
		Disable,
		Destroy
	}

}
