/*
 * Builds equipment item records from raw column values and hands each one to the inherited Add of
 * the generic asset helper, which collects them.
 */
using UnityEngine;
namespace GameAsset{
public partial class T_Item_Equip_Info_Helper : AssetHelper<T_Item_Equip_Info>, IAssetHelper
{
public T_Item_Equip_Info_Helper():base()
{
}

/// <summary>
/// Passes every argument to the constructor unchanged and in the same order, then returns whatever
/// Add reports.
/// </summary>
public bool RegistData(int ID, int _index, string _strID, string _equip_type_strID, int _equip_grade, int _is_unique, int _need_level, int _ATK_min, int _ATK_max, int _DEF_min, int _DEF_max, int _STR_min, int _STR_max, int _AGI_min, int _AGI_max, int _INT_min, int _INT_max, int _selling_price, string _skillbox_strID_1, string _skillbox_strID_2, string _skillbox_strID_3, string _res_name)
{
T_Item_Equip_Info instance = new T_Item_Equip_Info(ID, _index, _strID, _equip_type_strID, _equip_grade, _is_unique, _need_level, _ATK_min, _ATK_max, _DEF_min, _DEF_max, _STR_min, _STR_max, _AGI_min, _AGI_max, _INT_min, _INT_max, _selling_price, _skillbox_strID_1, _skillbox_strID_2, _skillbox_strID_3, _res_name);
// The second argument is fixed at 0 for every equipment record.
return Add(ID, 0, _index, instance);
}
}
}
