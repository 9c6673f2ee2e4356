/*
 * An empty AssetHelper subclass for T_Shop_Common rows, adding no behaviour.
 */
namespace GameAsset
{
	public class T_Shop_Common_Helper : AssetHelper<T_Shop_Common>, IAssetHelper
	{
	}
}
