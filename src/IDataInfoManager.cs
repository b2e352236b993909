/*
 * Declares a manager contract to clear it and write or read all data infos through a file name.
 */
namespace Zensator {
	public interface IDataInfoManager {
		void Clear();
		void WriteAllBinaryDataInfos(string filename);
		object ReadAllBinaryDataInfos(string filename);
	}
}
