/*
 * Declares no members; its behavior comes from AssetHelper<T_Party_Member_Cost>.
 */
namespace GameAsset
{
	public class T_Party_Member_Cost_Helper : AssetHelper<T_Party_Member_Cost>, IAssetHelper
	{
	}
}
