/*
 * Component that holds an inspector-assigned array of BasicPopup instances in preloadPopupList.
 */
using UnityEngine;

public class PopupRoot : MonoBehaviour {
	public BasicPopup[] preloadPopupList;
}
