/*
 * An empty asset helper typed to T_Item_Equip_Skill_Box rows; AssetHelper supplies everything.
 */
namespace GameAsset
{
	public class T_Item_Equip_Skill_Box_Helper : AssetHelper<T_Item_Equip_Skill_Box>, IAssetHelper
	{
	}
}
