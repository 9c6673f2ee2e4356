/*
 * Turns each child button into a tab. Awake tags each child with its index and sends its clicks to
 * SetIndex. SetIndex runs the onClick delegate, recolors the tabs and copies the selection to an
 * optional paired UI_Tabs.
 */
using UnityEngine;

public class UI_Tabs : MonoBehaviour {
	private int tabIndex = 0;
	private int disableIndex = -1;

	public UI_Tabs pair = null;
	
	public EventDelegate onClick = new EventDelegate();

	void Awake() {
		Transform ts = transform;

		for( int i = 0; i < ts.childCount; ++i) {
			Transform child = ts.GetChild(i);
			// SetIndex reads this index back through UIButton.current, so it matches the child
			// order that SetTab walks.
			ButtonHelper helper = child.gameObject.AddComponent<ButtonHelper>();
			helper.index = i;
			EventDelegate.Add(child.GetComponent<UIButton>().onClick, SetIndex);
		}
	}

	public void SetIndex() {
		tabIndex = UIButton.current.GetComponent<ButtonHelper>().index;

		if( onClick != null ) {
			onClick.Execute() ;
		}

		SetTab( tabIndex ) ;

		if( pair != null ) {
			// SetIndexPair does not call back into its own pair, so two tabs paired with each
			// other do not loop.
			pair.SetIndexPair(tabIndex);
		}
	}

	public void SetIndex_NoExecute( int _index ) {
		tabIndex = _index ;
		SetTab( tabIndex ) ;
	}

	public void SetIndexPair(int _tabIndex) {
		tabIndex = _tabIndex;
		SetTab( tabIndex ) ;
	}

	void OnEnable() {
		// Repaints from the stored tabIndex, so a disableIndex change made while hidden shows up
		// here.
		SetTab(tabIndex);
	}

	public void SetDisableIndex( int _index ) {
		// This only stores the index; the red color appears at the next SetTab.
		disableIndex = _index ;
	}

	private void SetTab(int _selectIndex) {
		Transform ts = transform;

		for( int i = 0; i < ts.childCount; ++i) {
			Transform child = ts.GetChild(i);
			// Every child needs a child of its own, or GetChild(0) throws; the label itself may be
			// missing.
			UILabel txt_label = child.GetChild(0).GetComponent<UILabel>();
			Transform icon = child.Find("icon");
			Transform bg = child.Find("bg");

			// The disabled check comes first, so a disabled tab stays red even when it is the
			// selected one.
			if( i == disableIndex ) {
				if (txt_label != null) {
					txt_label.color = Color.red ;
				}

				if( icon != null ) {
					icon.GetComponent<UISprite>().color = Color.red;
				}

				if( bg != null ) {
					bg.GetComponent<UISprite>().color = Color.clear;
				}
			}
			else if (i == _selectIndex) {
				if (txt_label != null) {
					txt_label.color = Color.black;
				} 

				if( icon != null ) {
					icon.GetComponent<UISprite>().color = Color.black;
				}

				if( bg != null ) {
					bg.GetComponent<UISprite>().color = Color.white;
				}
			}
			else {
				if (txt_label != null) {
					txt_label.color = Color.white;
				}
				
				if( icon != null ) {
					icon.GetComponent<UISprite>().color = Color.white ;
				}
				
				if( bg != null ) {
					bg.GetComponent<UISprite>().color = Color.clear ;
				}
			}
		}
	}
}
