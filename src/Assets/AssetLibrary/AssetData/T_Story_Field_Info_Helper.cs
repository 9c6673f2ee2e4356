/*
 * An empty asset helper typed to T_Story_Field_Info rows; AssetHelper supplies everything.
 */
namespace GameAsset
{
	public class T_Story_Field_Info_Helper : AssetHelper<T_Story_Field_Info>, IAssetHelper
	{
	}
}
