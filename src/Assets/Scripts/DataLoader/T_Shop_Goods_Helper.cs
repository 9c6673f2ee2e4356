/*
 * An empty AssetHelper subclass for T_Shop_Goods rows, adding no behaviour.
 */
namespace GameAsset
{
	public class T_Shop_Goods_Helper : AssetHelper<T_Shop_Goods>, IAssetHelper
	{
	}
}
