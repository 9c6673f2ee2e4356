/*
 * Shows the torch level as a percentage of the configured maximum, along with the count of
 * torch-raising items. It uses one oil item only when that count is above zero.
 */
using UnityEngine;

using HFramework;
using VGameData;

public class UI_Torch : MonoBehaviour {
	
	private UILabel num_torch;
	private GameObject ef ;
	private int amount ;

	void Awake() {
		num_torch	= transform.GetChild(0).GetChild(0).GetComponent<UILabel>();
		ef			= transform.GetChild(0).GetChild(1).gameObject;
	}
	
	void OnStartUI() {
		int max_torch = 0;
		
		max_torch = Singleton<GameAsset.AssetManager>.Instance.field_Common.Find(m => m._str_ID == "TORCH_VALUE_MAX")._value;
		int curTorch = Singleton<VFieldManager>.Instance.GetTorchLight();
		
		// For example, 30 of 120 gives 25, shown as "25%"; a maximum of 0 gives a non-finite
		// float.
		float reVal = (((float)curTorch / (float)max_torch) * 100.0f);
		
		num_torch.text = string.Format("{0}%", reVal);
		ef.gameObject.SetActive( curTorch > 0 );

		UILabel txt_amount = transform.GetChild(2).GetChild(2).GetComponent<UILabel>();

		// amount is cached here and refreshed only when OnStartUI runs again, so UseOil checks the
		// count from that moment.
		amount = Singleton<VItemManager>.Instance.GetItemCountByEffectType(1, "INCREASE_TORCH_VALUE") ;
		txt_amount.text = amount.ToString();
	}
	
	void OnCloseUI() {
		
	}
	
	void Start () {
	
	}

	public void UseOil() {
		
		if (amount <= 0) {
			CommonPopupManager.Instance.SimpleError("error_oil_empty");
		}
		else {
			VGItemInfo item = Singleton<VItemManager>.Instance.FindStrID(1, "TORCH_OIL");
			if (item == null) {
				return ;
			}
			
			// Uses one item; amount is not lowered here.
			Singleton<VItemManager>.Instance.SetUseItem(item, 1, 0L);
		}
	}
}
