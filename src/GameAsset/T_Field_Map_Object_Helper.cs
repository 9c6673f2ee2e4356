/*
 * Ties the generic AssetHelper to T_Field_Map_Object and adds no members of its own.
 */
namespace GameAsset
{
	public class T_Field_Map_Object_Helper : AssetHelper<T_Field_Map_Object>, IAssetHelper
	{
	}
}
