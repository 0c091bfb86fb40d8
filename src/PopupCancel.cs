/*
 * Relays its OnClick to the assigned popup's OnClickClose, passing this object as the sender.
 */
using UnityEngine;

public class PopupCancel : MonoBehaviour {

	public BasicPopup popController;
	
	public void OnClick(){
		
		popController.OnClickClose(gameObject);
	}
}
