using UnityEngine;

public class PopupClose : MonoBehaviour {
	public BasicPopup popController;

	public void Onclick(){
	
		popController.OnClickClose(gameObject);
	}

}
