/*
 * An empty AssetHelper subclass for T_Character_Common rows, adding no behaviour.
 */
namespace GameAsset
{
	public class T_Character_Common_Helper : AssetHelper<T_Character_Common>, IAssetHelper
	{
	}
}
