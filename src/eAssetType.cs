/*
 * Enumerates asset source and format kinds; Max's value, 8, equals the number of entries before
 * it.
 */
namespace Zensator
{
	public enum eAssetType
	{
		AddressableAsset,
		UnityResources,
		AssetBundle,
		JBinary,
		RawBinary,
		Text,
		Json,
		Xml,
		Max,
	};
}
