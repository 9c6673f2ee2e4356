/*
 * An empty AssetHelper subclass for T_Shop_Package rows, adding no behaviour.
 */
namespace GameAsset
{
	public class T_Shop_Package_Helper : AssetHelper<T_Shop_Package>, IAssetHelper
	{
	}
}
