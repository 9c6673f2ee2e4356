/*
 * An empty AssetHelper subclass for T_Skill_Info rows, adding no behaviour.
 */
namespace GameAsset
{
	public class T_Skill_Info_Helper : AssetHelper<T_Skill_Info>, IAssetHelper
	{
	}
}
