/*
 * Forwards OnClick to the assigned popup's OnClickConfirm, with this object passed as the sender.
 */
using UnityEngine;

public class PopupConfirm : MonoBehaviour {
	
	public BasicPopup popController;
	
	public void OnClick(){
		
		popController.OnClickConfirm(gameObject);
	}
}
