/*
 * Table helper for T_Field_Cube_Reward rows; all behavior comes from AssetHelper.
 */
namespace GameAsset
{
	public class T_Field_Cube_Reward_Helper : AssetHelper<T_Field_Cube_Reward>, IAssetHelper
	{
	}
}
