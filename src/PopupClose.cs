/*
 * Forwards OnClick to the popup controller's OnClickClose, with this object passed as the sender.
 */
using UnityEngine;

public class PopupClose : MonoBehaviour {
	public BasicPopup popController;

	public void OnClick(){
	
		popController.OnClickClose(gameObject);
	}

}
