using System;


namespace Zensator
{
	/// <summary>
	/// Base of every data table row.
	/// </summary>
	[Serializable]
	public abstract class JDataInfo
	{
		/// <summary>
		/// Runs once per row after the tables are loaded (JDataInfoManager.OnLoad).
		/// </summary>
		public virtual void OnDeserialized() { }
	}
}
