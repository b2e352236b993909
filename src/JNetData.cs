using System;


namespace Zensator
{
	/// <summary>
	/// Base of the data kept for the user and exchanged with the server.
	/// </summary>
	[Serializable]
	public class JNetData
	{
	}
}
